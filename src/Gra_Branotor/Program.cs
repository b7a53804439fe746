namespace Gra_Branotor
{
    static class Program
    {

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {

            // Run blocks until the game exits; using then disposes it.
            using (var game = new TowerDefence())
                game.Run();
        }
    }
}
