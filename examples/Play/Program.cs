// Starts the game: builds the scene, starts the game's server stand-in on 127.0.0.1 (unless given
// a server address as the first argument), then reads commands from standard input, one a line.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        using Host host = new Host(args.Length > 0 ? args[0] : null);
        Console.WriteLine("game started; server at " + host.ServerAddress + "; 'help' lists the commands");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            string output = line.Trim() == "help" ? Host.Commands : host.Run(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
    }
}
