// The host that stands in for the Unity editor's scenes and prefabs and the player's frame loop:
// the program. Sets up the screen, registers the scenes and prefabs, opens Home, then runs the
// commands read from standard input, one a line, until `quit` or the end of the input.
using System;

public static class Program
{
    public static void Main()
    {
        Scenes.Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Commands.Run(line)) break;
        }
    }
}
