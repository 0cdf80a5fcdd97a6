/*
 * Picks the mission or tile world host from the command line, then echoes each line of standard
 * input with a "> " prefix and prints the host's answer until input ends. Bad arguments exit with
 * 2, a map that cannot be read or parsed exits with 1, and the end of input exits with 0.
 */
using System;
using System.IO;

/// <summary>
/// The scene host: loads the mission scene or the tile world and reads a player's input, one line
/// at a time, from standard input.
/// </summary>
public static class Program {
    const string Usage = "usage: mission LEVEL [UNLOCKED]   (LEVEL 1..30)\n       tileworld MAPFILE";

    public static int Main(string[] args) {
        Func<string, string> run;
        if (args.Length >= 2 && args.Length <= 3 && args[0] == "mission" && int.TryParse(args[1], out int level) && level >= 1 && level <= 30) {
            // UNLOCKED defaults to LEVEL when it is not given.
            int unlocked = level;
            if (args.Length == 3 && !int.TryParse(args[2], out unlocked)) { Console.Error.WriteLine(Usage); return 2; }
            MissionHost mission = new MissionHost(level, unlocked);
            Console.WriteLine(mission.Report());
            run = mission.Do;
        }
        else if (args.Length == 2 && args[0] == "tileworld") {
            try { run = new TileWorldHost(TileWorldHost.ParseMap(File.ReadAllText(args[1]))).Do; }
            catch (Exception e) when (e is IOException || e is FormatException || e is UnauthorizedAccessException) {
                Console.Error.WriteLine("cannot load " + args[1] + ": " + e.Message);
                return 1;
            }
        }
        else { Console.Error.WriteLine(Usage); return 2; }
        // Unlike the mission, the tile world prints no report before the first command.
        string line;
        while ((line = Console.ReadLine()) != null) {
            Console.WriteLine("> " + line);
            Console.WriteLine(run(line));
        }
        return 0;
    }
}
