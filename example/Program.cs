// The start: builds the game's scenes, runs frames and takes typed commands, one a line, from the
// terminal or a piped file.
using System;

public static class Program
{
    public static void Main()
    {
        var session = new GameSession();
        Console.WriteLine(GameSession.State() + GameSession.Happened());
        Console.WriteLine(GameSession.Help);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.WriteLine(session.Execute(line));
    }
}
