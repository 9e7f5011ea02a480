/*
 * Mutable row and column pair used for board cells and move steps, with value equality and
 * component-wise addition and subtraction.
 */
namespace BlockBuster
{
    public class MatrixCoords
    {
        private int row;
        private int col;
        
        public MatrixCoords(int row = 0, int  col = 0)
        {
            this.Row = row;
            this.Col = col;
        }

        public int Row { get => row; set => row = value; }
        public int Col { get => col; set => col = value; }

        /// <summary>
        /// Gives the step from one cell to another: (4,5) - (5,5) = (-1,0).
        /// </summary>
        public static MatrixCoords operator - (MatrixCoords A, MatrixCoords B)
        {
            return new MatrixCoords(A.Row - B.Row, A.Col - B.Col);
        }

        public static MatrixCoords operator + (MatrixCoords A, MatrixCoords B)
        {
            return new MatrixCoords(A.Row + B.Row, A.Col + B.Col);
        }

        /// <summary>
        /// Equal coordinates give equal hashes, but different ones may clash: (0,7) and (1,0) both
        /// give 7.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Row * 7 + this.Col;
        }

        public override bool Equals(object obj)
        {
            // A null or non-MatrixCoords argument makes that null, and is never equal.
            MatrixCoords that = obj as MatrixCoords;

            return that != null && this.Row == that.Row && this.Col == that.Col;
        }
    }
}
