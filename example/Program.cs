using System;
using System.IO;
using UnityEngine;

// Keeps the settings in the player's file between starts, reads commands from standard input, one a
// line, and prints what the screen shows after each.
public static class Program
{
    public static void Main()
    {
        PlayerPrefs.Load(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), Application.identifier, "PlayerPrefs.json"));
        Host.Start();
        Console.WriteLine(Host.Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim() == "") continue;
            try
            {
                Console.WriteLine(Host.Run(line) ?? Host.Screen());
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }
}
