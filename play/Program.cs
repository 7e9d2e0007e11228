using System;

/// <summary>The start: boots the game as Unity's player would and reads a person's commands, one a line.</summary>
public static class Program
{
    public static void Main()
    {
        Host.Boot();
        Console.WriteLine("Ready: show, call <Component>.<method> [args], click <object>, type <object> <text>, toggle <object> on|off, slide <object> <value>, wait <seconds>, quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Host.Execute(line, Console.Out)) break;
        }
    }
}
