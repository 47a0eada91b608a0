// Prints the map, client version, players and team breakdown of the replay named on the command line.
using System;
using System.Collections.Generic;
using System.Linq;
using Stats.DataModel;

class Program
{
    static void Main(string[] args)
    {
        // Exactly one argument is accepted; anything else prints the usage line and returns before
        // any file is opened.
        if (args.Length != 1) { Console.WriteLine("usage: ReplayStats <replay file>"); return; }
        // The ReplayFile constructor opens the replay once to read its version and key, and throws
        // IOException if it cannot be read.
        var game = new GameData(new Stats.Utils.ReplayFile(args[0]));
        Console.WriteLine("Map: {0}\nClient version: {1}", game.Map.Name, game.ClientVersion);
        PrintTeam("Blue", game.BlueTeam);
        PrintTeam("Purple", game.PurpleTeam);

        var b = game.BreakdownStats;
        Console.WriteLine("Kills: {0} / {1}\nTurrets: {2} / {3}\nInhibitors: {4} / {5}\nMinions: {6} / {7}",
            b.BlueKills, b.PurpleKills, b.BlueTurretKills, b.PurpleTurretKills,
            b.BlueInhibitorKills, b.PurpleInhibitorKills, b.BlueMinionKills, b.PurpleMinionKills);
        // Each multi-kill array is printed comma-joined, in order double, triple, quadra, penta.
        Console.WriteLine("Multi-kills (double..penta): {0} / {1}", string.Join(",", b.BlueMultiKills), string.Join(",", b.PurpleMultiKills));
        Console.WriteLine("Aces: {0} ({1}s) / {2} ({3}s)", b.BlueAceCount, b.BlueAceTime, b.PurpleAceCount, b.PurpleAceTime);
        // Dragon, baron and buff counts are read from SRBreakdownInfo, which the tests expect for
        // Summoner's Rift; for a breakdown of any other type these lines are skipped.
        if (b is SRBreakdownInfo sr)
            Console.WriteLine("Dragons: {0} / {1}\nBarons: {2} / {3}\nRed buffs: {4} / {5}\nBlue buffs: {6} / {7}",
                sr.BlueDragonKills, sr.PurpleDragonKills, sr.BlueBaronKills, sr.PurpleBaronKills,
                sr.BlueRedBuffs, sr.PurpleRedBuffs, sr.BlueBlueBuffs, sr.PurpleBlueBuffs);
    }

    static void PrintTeam(string team, IEnumerable<PlayerInfo> players)
    {
        Console.WriteLine(team + " team:");
        // Empty slots have a null Item and are left out; a stack prints its quantity, e.g. three
        // potions as "Health Potion x3".
        foreach (var p in players)
            Console.WriteLine("  {0}  {1}/{2}/{3}  minions {4}  items: {5}", p.Name, p.Kills, p.Deaths, p.Assists, p.MinionKills,
                string.Join(", ", p.Inventory.Where(s => s.Item != null).Select(s => s.Quantity > 1 ? s.Item.Name + " x" + s.Quantity : s.Item.Name)));
    }
}
