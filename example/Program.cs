using System;

namespace SydaTia.Example
{
    /// <summary>
    /// Starts the game and reads commands, one a line, from standard input until it ends.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var host = GameHost.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string output = host.Execute(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
        }
    }
}
