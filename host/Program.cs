// Starts the game and reads typed commands from standard input, one a line, printing the screen
// after each; end of input or "quit" ends it.
using System;
using UnityEngine;

static class Program
{
    static void Main()
    {
        if (!GameHost.Start()) Console.WriteLine("(the main menu did not open)");
        Console.Write(GameHost.Screen());
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line.Trim());
            Console.Write(GameHost.Execute(line));
        }
        if (!Application.quitRequested) Application.Quit();
    }
}
