using System;

namespace ObmeRix.Host
{
    // The start. Until GameApp and the engine loop are in the build (issues 3 and 9), it only reads its commands.
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("ObmeRix host: the game's start is not in the build yet.");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                    break;
            }
            return 0;
        }
    }
}
