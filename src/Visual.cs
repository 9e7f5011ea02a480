/*
 * Pairs a board cell with the character drawn there; the coordinates are stored as given, not
 * copied.
 */
namespace BlockBuster
{
    public class Visual
    {
        private char visualCharacter;
        private MatrixCoords position;

        public Visual(MatrixCoords position, char visualCharacter)
        {
            this.Position = position;
            this.Character = visualCharacter;
        }

        public char Character { get => visualCharacter; set => visualCharacter = value; }
        public MatrixCoords Position { get => position; set => position = value; }
    }
}
