using System;

namespace ConsoleHost
{
    /// <summary>
    /// The start: builds the scene named by the first argument (game or crosspromo) and runs the
    /// host's commands read from standard input, one a line, until end of input or quit.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Session session = new Session(args.Length > 0 ? args[0] : "game");
            string line;
            while (!session.Ended && (line = Console.In.ReadLine()) != null)
            {
                session.Do(line);
            }
            return 0;
        }
    }
}
