// Stand-in for the game's script host: the part of the host program that, run in a game folder,
// loads the scripts in scripts/, puts the player in a truck and hands them key presses and frames,
// here read as commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;

public static class ScriptHost
{
    private static readonly List<Script> Scripts = new List<Script>();

    public static void Main()
    {
        Directory.CreateDirectory("scripts");
        Start();
        foreach (string file in Directory.GetFiles("scripts", "*.dll"))
        {
            Load(Assembly.LoadFrom(file));
        }
        Console.WriteLine("Commands: a key name (NumPad5, NumPad8, NumPad2, H, I, D2), wait S, goto X Y Z, crash N, status");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    /// <summary>A new game: no scripts, the player in a Hauler at the origin, the clock at 0.</summary>
    public static void Start()
    {
        Scripts.Clear();
        World.Vehicles.Clear();
        World.Blips.Clear();
        Game.GameTime = 0;
        Game.Player = new Player();
        Game.Player.Character.CurrentVehicle = World.CreateVehicle(VehicleHash.Hauler, new Vector3(0, 0, 0), 0);
    }

    /// <summary>Creates every script class of the assembly, as the host does with each file of scripts/.</summary>
    public static void Load(Assembly assembly)
    {
        foreach (Type type in assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Script)) && !t.IsAbstract))
        {
            Scripts.Add((Script)Activator.CreateInstance(type));
        }
    }

    /// <summary>Carries out one command, then runs one frame.</summary>
    public static void Run(string command)
    {
        string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        Ped player = Game.Player.Character;
        Vehicle vehicle = player.CurrentVehicle;
        if (words.Length == 0)
        {
        }
        else if (words[0] == "wait")
        {
            Game.GameTime += (int)(Number(words[1]) * 1000);
        }
        else if (words[0] == "goto")
        {
            player.Position = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
            for (Vehicle moved = vehicle; moved != null; moved = moved.Towed)
            {
                moved.Position = player.Position;
            }
        }
        else if (words[0] == "crash")
        {
            for (Vehicle hit = vehicle; hit != null; hit = hit.Towed)
            {
                hit.Health -= (int)Number(words[1]);
            }
        }
        else if (words[0] == "status")
        {
            Console.WriteLine("money {0}, wanted level {1}, at {2}", Game.Player.Money, Game.Player.WantedLevel, Text(player.Position));
            foreach (Vehicle shown in World.Vehicles)
            {
                Console.WriteLine("vehicle {0} at {1}, health {2}/{3}, livery {4}", shown.Model, Text(shown.Position), shown.Health, shown.MaxHealth, shown.Livery);
            }
            foreach (Blip blip in World.Blips)
            {
                Console.WriteLine("blip at {0}{1}", Text(blip.Position), blip.ShowRoute ? ", route shown" : "");
            }
        }
        else
        {
            Keys key = (Keys)Enum.Parse(typeof(Keys), words[0], true);
            Scripts.ForEach(script => script.OnKeyDown(key));
        }
        Scripts.ForEach(script => script.OnTick());
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static string Text(Vector3 position)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#}, {2:0.#})", position.X, position.Y, position.Z);
    }
}
