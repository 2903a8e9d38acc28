using System;

namespace Start
{
    /// <summary>
    /// Plays the engine's part: sets the folders, registers the scenes and runs frames.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("The start is not joined yet.");
            return 0;
        }
    }
}
