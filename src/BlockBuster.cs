namespace BlockBuster
{
    class BlockBuster
    {
        /// <summary>
        /// Runs game steps forever; the argument is passed to each iteration unchanged.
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
