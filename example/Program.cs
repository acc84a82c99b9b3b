using System;

// Reads commands from standard input, one a line, and prints what the screen shows after each.
public static class Program
{
    public static void Main()
    {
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
