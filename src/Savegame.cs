/*
 * Keeps save data as string pairs in memory, mirrored in a text file of key=value lines. When the
 * file is missing, loading first writes seven default entries. Every write rewrites the whole file
 * from the dictionary and then reads it back.
 */
using System.Collections.Generic;
using System.IO;

class Savegame
{
    private Dictionary<string, string> _savegame = new Dictionary<string, string>();

    public void InitializeSavegame()
    {
        if (File.Exists("scripts/TruckingMissions.sav"))
        {
            StreamReader Reader = new StreamReader("scripts/TruckingMissions.sav");
            try
            {
                // A line without '=', such as a blank one, is skipped.
                while (Reader.Peek() != -1)
                {
                    string line = Reader.ReadLine();
                    if (line != null && line.Contains("="))
                    {
                        // Only the text before the first '=' and the text up to the second '='
                        // form the pair, so "A=b=c" stores key A with value b. A repeated key
                        // keeps its last value.
                        var splittedLine = line.Split('=');
                        _savegame[splittedLine[0]] = splittedLine[1];
                    }
                }
            }
            catch { }
            finally
            {
                Reader.Close();
            }
        }
        else
        {
            StreamWriter Writer = new StreamWriter("scripts/TruckingMissions.sav");
            Writer.WriteLine("PropertyBought=false");
            Writer.WriteLine("HaulerBought=true");
            Writer.WriteLine("PhantomBought=false");
            Writer.WriteLine("PackerBought=false");
            Writer.WriteLine("BarracksBought=false");
            Writer.WriteLine("MissionsDone=0|");
            Writer.WriteLine("ActiveTruck=Hauler");
            Writer.Close();
            InitializeSavegame();
        }
    }

    public string RetrieveSaveData(string key, string fallback = "false")
    {
        try
        {
            return _savegame[key];
        }
        catch
        { 
            // The fallback is stored and saved, so asking for an unknown key "X" writes "X=false"
            // and later reads return that value.
            WriteSavedata(key, fallback);
            return fallback;
        }
    }

    public void WriteSavedata(string key, string value)
    {
        _savegame[key] = value;
        // This writer truncates the file, so the file ends up holding exactly the dictionary's
        // entries.
        StreamWriter Writer = new StreamWriter("scripts/TruckingMissions.sav");

        foreach (KeyValuePair<string, string> setting in _savegame)
        {
            Writer.WriteLine(setting.Key + "=" + setting.Value);
        }

        Writer.Close();
        
        InitializeSavegame();
    }
}
