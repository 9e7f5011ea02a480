/*
 * Runs a console block-breaking game on a 50 by 60 character grid. A static class keeps every game
 * object in one master linked list, plus lists for moving objects, static objects and balls, all
 * filled through AddObject. The static constructor creates the racket and the blocks. Each loop
 * iteration reads at most one key, updates every object, resolves collisions between moving and
 * static objects, then clears the console and redraws the grid. Objects dropped during an update
 * are queued and added only after the pass over the master list ends, and destroyed objects are
 * pruned from every list at the end of UpdateWorld.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace BlockBuster
{
   /// <summary>
   /// Only moving and static objects reach collision detection; ProcessCollisions calls
   /// HandleCollisionResponse on both objects of each pair, passing the other object and the cells
   /// they share.
   /// </summary>
   public interface ICollidable
    {
        UInt64 GetCollisionMask();
        List<MatrixCoords> GetCollisionPositions();
        void HandleCollisionResponse(GameObject collidedWith, ICollection<MatrixCoords> collisionCoords);
    }

   public interface IDestroyable
    {
        void Destroy();
    }

   public interface IDropper
    {
        GameObject DropObject();
    }

   public interface IMovable
    {
        MatrixCoords MoveStep { get; set; }

        MatrixCoords LastPosition { get; }

        void Move();

        bool IsMovingUp();

        bool IsMovingDown();

        bool IsMovingLeft();

        bool IsMovingRight();

        void ChangePosition(MatrixCoords newPosition);

        void ChangeMoveStep(MatrixCoords newMoveStep);
    }

   public interface IRenderable
    {
        List<Visual> GetVisuals();
    }

    /// <summary>
    /// All state is static, so there is exactly one world per process, created on first use of
    /// Engine.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Row 0 is the top. These bounds size the render matrix and decide which objects
        /// UpdateWorld destroys as out of the world.
        /// </summary>
        private const int WORLD_ROWS = 50;
        private const int WORLD_COLS = 60;

        /// <summary>
        /// The bounds are inclusive, giving 16 rows (5 to 20) by 50 columns (5 to 54), so 800
        /// blocks.
        /// </summary>
        private const int NORMAL_BLOCKS_START_ROW = 5;
        private const int NORMAL_BLOCKS_START_COL = 5;
        private const int NORMAL_BLOCKS_END_ROW = 20;
        private const int NORMAL_BLOCKS_END_COL = 54;

        //all game objects
        private static LinkedList<GameObject> allObjects;
        /// <summary>
        /// These lists hold the same instances as allObjects, split by type, so each object must be
        /// removed from every list it is in.
        /// </summary>
        private static LinkedList<MovingObject> movingObjects;
        private static LinkedList<StaticObject> staticObjects;

        //balls 
        private static LinkedList<Ball> balls;

        //racket
        private static Racket playerRacket;

        /// <summary>
        /// The lists are created before anything calls AddObject, because AddObject appends to
        /// them.
        /// </summary>
        static Engine()
        {
            //initialize lists
            if (allObjects == null)
            {
               allObjects = new LinkedList<GameObject>();
               movingObjects = new LinkedList<MovingObject>();
               staticObjects = new LinkedList<StaticObject>();
               balls = new LinkedList<Ball>();

               //create racket
               playerRacket = new Racket(new MatrixCoords(WORLD_ROWS - 1, WORLD_COLS / 2), 7);
               // The racket sits on the last row (49) centred at column 30, with radius 7.
               Engine.AddObject(playerRacket);    

                //fill objects list
                Engine.InitializeBlocks();
            }
        }

        /// <summary>
        /// No bottom row is built, so a ball that gets past the racket leaves the grid and is
        /// destroyed in UpdateWorld. Cells (0,0) and (0,59) each get a block from both loops.
        /// </summary>
        public static void InitializeBorderBlocks()
        {
            //go through all rows of the matrix and crate blocks on the left and right side
            for (int row = 0; row < WORLD_ROWS; row++)
            {
                Engine.AddObject(new UnbreakableBlock(new MatrixCoords(row, 0)));
                Engine.AddObject(new UnbreakableBlock(new MatrixCoords(row, WORLD_COLS - 1)));
            }

            //go through all columns of the matrix and create blocks on the top
            for (int col = 0; col < WORLD_COLS; col++)
            {
                Engine.AddObject(new UnbreakableBlock(new MatrixCoords(0, col)));           
            }
        }

        public static void InitializeNormalBlocks()
        {
            // Columns 1 to 4 and 55 to 58 stay empty between the blocks and the side walls.
            for (int row = NORMAL_BLOCKS_START_ROW; row <= NORMAL_BLOCKS_END_ROW; row++)
            {
                for (int col = NORMAL_BLOCKS_START_COL; col <= NORMAL_BLOCKS_END_COL; col++)
                {
                   Engine.AddObject(new Block(new MatrixCoords(row, col)));
                }
            }
        }

        public static void InitializeBlocks()
        {
            Engine.InitializeBorderBlocks();
            Engine.InitializeNormalBlocks();
        }

        public static void ProcessInput()
        {
            // Checking KeyAvailable first keeps the loop from blocking; only one key is read per
            // iteration, so held keys are handled one per frame.
            if (Console.KeyAvailable)
            {
                ConsoleKeyInfo userInput = Console.ReadKey();
                switch (userInput.Key)
                {
                    case ConsoleKey.LeftArrow:
                        // With radius 7 and the centre at col 30 the left edge is col 30 - 7 =
                        // 23; moving is allowed only while that edge is past col 1, so the racket
                        // never goes over the left wall at col 0.
                        if (playerRacket.Position.Col - playerRacket.Radius > 1)
                        {
                            playerRacket.MoveLeft();
                        }
                        break;
                    case ConsoleKey.RightArrow:
                        // Mirrors the left check: with the centre at 30 the right edge is 37, and
                        // moving stops once that edge reaches col 58, next to the wall at col 59.
                        if (playerRacket.Position.Col + playerRacket.Radius < WORLD_COLS - 2)
                        {
                            playerRacket.MoveRight();
                        }
                        break;
                    case ConsoleKey.Spacebar:
                        // Every press adds another ball at the same fixed cell and step, so
                        // several balls can be in play at once.
                        Engine.AddObject(new Ball(new MatrixCoords(25, 30), new MatrixCoords(1,1)));
                        break;
                    // The key is read and dropped with no effect.
                    case ConsoleKey.UpArrow:
                        break;
                }
            }
        }

        /// <summary>
        /// Runs after UpdateWorld, so pairs are found from the positions objects moved to in this
        /// frame.
        /// </summary>
        public static void ProcessCollisions()
        {
            //get moving objects collision pairs
            ICollection<CollisionPair> collisionPairs = CollisionDetection.GetCollisionPairs(Engine.movingObjects, Engine.staticObjects);

            //handle moving objects collisions responses
            foreach(CollisionPair pair in collisionPairs){
                pair.ObjA.HandleCollisionResponse(pair.ObjB, pair.CollisionCoords);
                pair.ObjB.HandleCollisionResponse(pair.ObjA, pair.CollisionCoords);               
            }
        }

        /// <summary>
        /// Nodes are collected first and removed afterwards; removing the current node while
        /// walking would cut its Next link and end the walk early.
        /// </summary>
        public static void RemoveDestroyedGameObjects(LinkedList<GameObject> toRemoveFrom)
        {
            //fill a list with destroyed objects
            List<LinkedListNode<GameObject>> destroyedObjectsNodes = new List<LinkedListNode<GameObject>>();
            LinkedListNode<GameObject> currentNode = toRemoveFrom.First;
            while (currentNode != null)
            {
                if(currentNode.Value.IsDestroyed()){
                    destroyedObjectsNodes.Add(currentNode);
                }
                currentNode = currentNode.Next;
            }

            //remove objects
            foreach (LinkedListNode<GameObject> node in destroyedObjectsNodes)
            {
                toRemoveFrom.Remove(node);
            }
        }

        /// <summary>
        /// Same two-pass removal as RemoveDestroyedGameObjects, for the static list.
        /// </summary>
        public static void RemoveDestroyedStaticObjects(LinkedList<StaticObject> toRemoveFrom)
        {
            //fill a list with destroyed objects
            List<LinkedListNode<StaticObject>> destroyedObjectsNodes = new List<LinkedListNode<StaticObject>>();
            LinkedListNode<StaticObject> currentNode = toRemoveFrom.First;
            while(currentNode != null){
                if(currentNode.Value.IsDestroyed()){
                    destroyedObjectsNodes.Add(currentNode);
                }
                currentNode = currentNode.Next;
            }

            //remove objects
            foreach(LinkedListNode<StaticObject> node in destroyedObjectsNodes){
                toRemoveFrom.Remove(node); 
            } 
        }

        /// <summary>
        /// Same two-pass removal again, for the moving list.
        /// </summary>
        public static void RemoveDestroyedMovingObjects(LinkedList<MovingObject> toRemoveFrom)
        {
           //fill a list with destroyed objects
            List<LinkedListNode<MovingObject>> destroyedObjectsNodes = new List<LinkedListNode<MovingObject>>();
            LinkedListNode<MovingObject> currentNode = toRemoveFrom.First;
            while(currentNode != null){
                if(currentNode.Value.IsDestroyed()){
                    destroyedObjectsNodes.Add(currentNode);
                }
                currentNode = currentNode.Next;
            }

            //remove objects
            foreach(LinkedListNode<MovingObject> node in destroyedObjectsNodes){
                toRemoveFrom.Remove(node); 
            } 
        }

        public static void UpdateWorld()
        {         
            //queue for objects to be added
            LinkedList<GameObject> objectsToBeAdded = new LinkedList<GameObject>();
            
            // Adding to allObjects inside this foreach would throw, which is why dropped objects
            // go into objectsToBeAdded.
            foreach (GameObject obj in allObjects)
            {
               //update object
               ICollection<GameObject> dropped = obj.Update();

               //add dropped objects
               if(dropped != null) {
                  // A null result means the object dropped nothing this frame.
                  foreach (GameObject droppedObj in dropped)
                  {
                      //add object to execution
                      objectsToBeAdded.AddLast(droppedObj);
                  }
               }

               //destroy all objects that are outside of the world coordinates
               MatrixCoords position = obj.Position;
               // The check uses the position after Update; a ball moving from row 49 to row 50 is
               // destroyed here.
               if(position.Row < 0 || position.Row >= WORLD_ROWS || position.Col < 0 || position.Col >= WORLD_COLS){
                   obj.Destroy();
               }                    
            }

            //execute add commands
            foreach(GameObject obj in objectsToBeAdded){
                // Objects added here are not updated this frame but are already in the lists when
                // ProcessCollisions runs.
                Engine.AddObject(obj);
            }

            //handle destroyed objects
            Engine.RemoveDestroyedStaticObjects(staticObjects);
            Engine.RemoveDestroyedMovingObjects(movingObjects);
            Engine.RemoveDestroyedGameObjects(allObjects);
            // ToList takes a snapshot first, so removing from balls does not disturb the
            // enumeration.
            foreach (Ball ball in balls.Where(ball => ball.IsDestroyed()).ToList())
            {
                balls.Remove(ball);
            }
        }

        public static void AddObject(GameObject obj)
        {
            //add objects to lists
            allObjects.AddLast(obj);
            // The checks are not exclusive, so one object can be appended to several type lists as
            // well as to allObjects.
            if (obj is MovingObject)
            {
                movingObjects.AddLast(obj as MovingObject);
            }
            if (obj is StaticObject)
            {
                staticObjects.AddLast(obj as StaticObject);
            }
            if (obj is Ball)
            {
                balls.AddLast(obj as Ball);
            }
        }

        /// <summary>
        /// Objects later in allObjects overwrite earlier ones drawn on the same cell.
        /// </summary>
        public static void Render()
        {
            //2d char array for rendering characters 
            char[,] gameFieldMatrix = new char[WORLD_ROWS, WORLD_COLS];

            //fill the matrix with the current characters
            foreach (GameObject gameObject in allObjects)
            {
                if (!gameObject.IsDestroyed())
                {
                    //get visuals
                    List<Visual> visuals = gameObject.GetVisuals();
                    if (visuals != null)
                    {
                        foreach (Visual visual in visuals)
                        {
                            // Every visual must lie within rows 0 to 49 and columns 0 to 59, or
                            // this indexing throws.
                            gameFieldMatrix[visual.Position.Row, visual.Position.Col] = visual.Character;
                        }
                    }
                }
            }

            //write on screen using stringbuilder
            StringBuilder screenText = new StringBuilder((WORLD_ROWS + 1) * (WORLD_COLS + 2));
            // The capacity covers 51 lines (a leading blank line plus 50 rows) of 60 characters
            // and a line break each.
            screenText.AppendLine();
            for (int row = 0; row < WORLD_ROWS; row++)
            {
                for (int col = 0; col < WORLD_COLS; col++)
                {
                    screenText.Append(gameFieldMatrix[row, col]);
                }
                screenText.AppendLine();
            }

            // Empty cells are still '\0'; a terminal drops those, so they are written as spaces.
            Console.Write(screenText.Replace('\0', ' '));
        }

        /// <summary>
        /// Update runs before collisions and rendering comes last, so the screen shows positions
        /// after collision responses; the sleep sets the frame rate, and the default 0 only yields
        /// the thread.
        /// </summary>
        public static void ExecuteGameLoopIteration(int postRenderSleepMilliseconds = 0)
        {
            Engine.ProcessInput();
            Engine.UpdateWorld();
            Engine.ProcessCollisions();
            Console.Clear();
            Engine.Render();
            Thread.Sleep(postRenderSleepMilliseconds);
        }
    }
}
