// The host's part, not the game's: the program's start. It reads commands, one a line, from
// standard input until quit or the end of the input.
using System;

public static class Program
{
    public static int Main()
    {
        var game = new Game(Console.Out);
        string line;
        while (!game.Quit && (line = Console.ReadLine()) != null)
            game.Run(line);
        return 0;
    }
}
