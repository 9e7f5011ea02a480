/*
 * Tests a wall-bounded field with blocks, a racket and balls that bounce or break blocks, mostly
 * through one shared Engine world. Frame renders the world into 50 text rows, and Step resolves
 * collisions and then moves objects. Several tests place their own objects in empty rows, advance
 * one or two steps, and check single characters in the frame. The other tests call the collision
 * helpers and the ball, racket and pair classes directly. Dispose removes everything a test added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace BlockBuster.Tests
{
    /// <summary>
    /// Engine keeps one world per process: each test adds its own objects away from the start
    /// field and Dispose destroys them again, so the tests do not depend on their order.
    /// </summary>
    public class GameTests : IDisposable
    {
        /// <summary>
        /// Every object a test puts into the engine, kept so Dispose can destroy exactly those and
        /// leave the start field for the next test.
        /// </summary>
        private readonly List<GameObject> added = new List<GameObject>();
        /// <summary>
        /// Bottom row of the start frame: walls at columns 0 and 59, racket cells at columns 23 to
        /// 37, and no bottom wall, so a ball can leave there.
        /// </summary>
        private static readonly string RACKET_ROW = "#" + new string(' ', 22) + new string('=', 15) + new string(' ', 21) + "#";

        /// <summary>
        /// Captures one render by swapping Console.Out for a StringWriter and restoring it
        /// afterwards, then returns rows 0 to 49 of the 60-column field.
        /// </summary>
        private static string[] Frame()
        {
            TextWriter console = Console.Out;
            StringWriter frame = new StringWriter();
            Console.SetOut(frame);
            Engine.Render();
            Console.SetOut(console);
            // Skips the leading blank line
            return frame.ToString().Split(Environment.NewLine).Skip(1).Take(50).ToArray();
        }

        /// <summary>
        /// Collisions are resolved against current positions before UpdateWorld moves anything, so
        /// each expected cell is the position after the bounce and one move.
        /// </summary>
        private static void Step()
        {
            Engine.ProcessCollisions();
            Engine.UpdateWorld();
        }

        private void Add(params GameObject[] objects)
        {
            foreach (GameObject obj in objects)
            {
                added.Add(obj);
                Engine.AddObject(obj);
            }
        }

        public void Dispose()
        {
            foreach (GameObject obj in added)
            {
                obj.Destroy();
            }
            // Destroy alone is not enough; after UpdateWorld destroyed objects no longer render,
            // as BallMissingRacketLeavesThroughBottom checks.
            Engine.UpdateWorld();
        }

        [Fact]
        public void StartFrameShowsWallsBlockFieldAndRacket()
        {
            string[] frame = Frame();

            Assert.Equal(new string('#', 60), frame[0]);
            for (int row = 1; row < 49; row++)
            {
                // Rows 5 to 20 hold blocks at columns 5 to 54 with a four-cell gap to each wall;
                // all other inside rows are empty.
                string inside = row >= 5 && row <= 20 ? "    " + new string('B', 50) + "    " : new string(' ', 58);
                Assert.Equal("#" + inside + "#", frame[row]);
            }
            Assert.Equal(RACKET_ROW, frame[49]);
        }

        [Fact]
        public void RacketMovesWhatItDrawsAndWhereItCollides()
        {
            Racket racket = new Racket(new MatrixCoords(49, 30), 7);

            // The racket starts on columns 23 to 37, as in RACKET_ROW; one move left gives 22 to
            // 36, two moves right then give 24 to 38, and visuals and collision cells must match.
            racket.MoveLeft();
            Assert.Equal(Enumerable.Range(22, 15), racket.GetVisuals().Select(visual => visual.Position.Col));
            Assert.Equal(Enumerable.Range(22, 15), racket.GetCollisionPositions().Select(position => position.Col));

            racket.MoveRight();
            racket.MoveRight();
            Assert.Equal(Enumerable.Range(24, 15), racket.GetVisuals().Select(visual => visual.Position.Col));
            Assert.Equal(Enumerable.Range(24, 15), racket.GetCollisionPositions().Select(position => position.Col));
        }

        [Fact]
        public void BallComingDownOnRacketGoesBackUp()
        {
            // From (48,33) with step (1,1) the next cell (49,34) lies inside the racket's columns
            // 23 to 37, so the row step flips: 48-1 = 47 and 33+1 = 34.
            Ball ball = new Ball(new MatrixCoords(48, 33), new MatrixCoords(1, 1));
            Add(ball);

            Step();

            string[] frame = Frame();
            Assert.Equal('o', frame[47][34]);
            Assert.Equal(RACKET_ROW, frame[49]);
        }

        [Fact]
        public void BallBreaksBlockAndBouncesBack()
        {
            // Row 30 is below the start blocks, so this block is alone there.
            Block block = new Block(new MatrixCoords(30, 10));
            // Moving (-1,1), the cell straight ahead in the row direction is the block at (30,10);
            // the hit removes it and flips the row step, giving 31+1 = 32 and 10+1 = 11.
            Ball ball = new Ball(new MatrixCoords(31, 10), new MatrixCoords(-1, 1));
            Add(block, ball);
            Assert.Equal('B', Frame()[30][10]);

            Step();

            string[] frame = Frame();
            Assert.Equal(' ', frame[30][10]);
            Assert.Equal('o', frame[32][11]);
        }

        [Fact]
        public void BallBouncesOffWallAndWallStays()
        {
            // Column 59 is the wall, so the column step flips: 58-1 = 57, while the row goes 30+1
            // = 31.
            Ball ball = new Ball(new MatrixCoords(30, 58), new MatrixCoords(1, 1));
            Add(ball);

            Step();

            string[] frame = Frame();
            Assert.Equal('#', frame[30][59]);
            Assert.Equal('o', frame[31][57]);
        }

        [Fact]
        public void BallMissingRacketLeavesThroughBottom()
        {
            // Column 6 is outside the racket, so the first step reaches the racket row at (49,6)
            // and the second leaves the field, which destroys the ball.
            Ball ball = new Ball(new MatrixCoords(48, 5), new MatrixCoords(1, 1));
            Add(ball);

            Step();
            Assert.Equal('o', Frame()[49][6]);

            Step();
            Assert.True(ball.IsDestroyed());
            Assert.DoesNotContain(Frame(), row => row.Contains('o'));
        }

        [Fact]
        public void MasksLetBallsHitBlocksAndRacketButNotRacketHitBlocks()
        {
            // Default coordinates suffice because only the masks are compared.
            ulong ball = new Ball(new MatrixCoords(), new MatrixCoords()).GetCollisionMask();
            ulong block = new Block(new MatrixCoords()).GetCollisionMask();
            ulong racket = new Racket(new MatrixCoords(), 7).GetCollisionMask();

            Assert.True(CollisionDetection.IsCollisionPossible(ball, block));
            Assert.True(CollisionDetection.IsCollisionPossible(ball, racket));
            Assert.False(CollisionDetection.IsCollisionPossible(racket, block));
        }

        [Fact]
        public void StraightHitsAreFoundFirstAndDiagonalOnlyWithoutThem()
        {
            // For step (-1,1) from (5,5), the straight cell is (4,5) and the diagonal one is
            // (4,6).
            Ball ball = new Ball(new MatrixCoords(5, 5), new MatrixCoords(-1, 1));
            Block above = new Block(new MatrixCoords(4, 5));
            Block corner = new Block(new MatrixCoords(4, 6));
            List<MatrixCoords> coords;

            Assert.True(CollisionDetection.OnStraightCollisionCourse(ball, above, out coords));
            Assert.Equal(new MatrixCoords(4, 5), Assert.Single(coords));
            Assert.False(CollisionDetection.OnDiagonalCollisionCourse(ball, above, out coords));
            Assert.False(CollisionDetection.OnStraightCollisionCourse(ball, corner, out coords));
            Assert.True(CollisionDetection.OnDiagonalCollisionCourse(ball, corner, out coords));
            Assert.Equal(new MatrixCoords(4, 6), Assert.Single(coords));

            // With both blocks present, only the straight hit is paired and the diagonal block is
            // left out.
            CollisionPair pair = Assert.Single(CollisionDetection.GetCollisionPairs(new MovingObject[] { ball }, new StaticObject[] { above, corner }));
            Assert.Same(above, pair.ObjB);
        }

        [Fact]
        public void MoveStepIsClampedToOneCellPerAxis()
        {
            Ball ball = new Ball(new MatrixCoords(5, 5), new MatrixCoords(1, 1));

            // Each axis is clamped to -1..1 and keeps its sign.
            ball.ChangeMoveStep(new MatrixCoords(3, -5));
            Assert.Equal(new MatrixCoords(1, -1), ball.MoveStep);

            ball.ChangeMoveStep(new MatrixCoords(-3, 5));
            Assert.Equal(new MatrixCoords(-1, 1), ball.MoveStep);
        }

        [Fact]
        public void CollisionPairEqualsSamePairInOtherOrder()
        {
            Ball ball = new Ball(new MatrixCoords(5, 5), new MatrixCoords(1, 1));
            Block block = new Block(new MatrixCoords(6, 5));
            Block other = new Block(new MatrixCoords(5, 6));

            // Equality ignores the order of the two objects, and so does the hash code.
            Assert.Equal(new CollisionPair(ball, block), new CollisionPair(block, ball));
            Assert.Equal(new CollisionPair(ball, block).GetHashCode(), new CollisionPair(block, ball).GetHashCode());
            Assert.NotEqual(new CollisionPair(ball, block), new CollisionPair(ball, other));
        }
    }
}
