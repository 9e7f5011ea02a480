namespace BlockBuster
{
    class BlockBuster
    {
        /// <summary>
        /// Runs game steps forever, waiting 200 ms after each frame is drawn.
        /// </summary>
        static void Main(string[] args)
        {
            while (true)
            {
                Engine.ExecuteGameLoopIteration(200);
            }
        }
    }
}
