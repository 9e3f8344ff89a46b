// Entry point of the console player: `dotnet run --project stubs/Player [-- SCENE]`. It reads one
// command a line from standard input and prints the screen after each.
using System;
using System.Text;

namespace StandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            Player player;
            try { player = new Player(args.Length > 0 ? args[0] : "MainScene"); }
            catch (ArgumentException e) { Console.WriteLine("! " + e.Message + "; the scenes: " + string.Join(" ", Scenes.Names)); return 1; }
            Console.Write(player.Print());
            string line;
            while (!player.hasQuit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line);
                try { player.Run(line); }
                catch (Exception e) { Console.WriteLine("! " + e.Message); continue; }
                Console.Write(player.Print());
            }
            if (player.hasQuit) Console.WriteLine("== quit");
            return 0;
        }
    }
}
