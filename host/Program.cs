using System;

namespace Host
{
    /// <summary>
    /// Starts the game at a scene ("Main Menu" unless one is given), then runs the typed commands
    /// read from standard input, one per line, until "quit" or the end of the input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Shell shell = new Shell();
            Console.Write(shell.Start(args.Length > 0 ? args[0] : "Main Menu"));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                Console.Write(shell.Execute(line));
            }
            return 0;
        }
    }
}
