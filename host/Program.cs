/*
 * Runs the host as a console loop: each non-blank stdin line goes to GameHost.Execute, and any
 * non-empty reply is printed ending in a newline.
 */
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        GameHost.Boot();
        string line;
        while (!Runtime.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "") continue;
            string screen = GameHost.Execute(line);
            if (screen != "") Console.Write(screen.EndsWith("\n") ? screen : screen + "\n");
        }
        return 0;
    }
}
