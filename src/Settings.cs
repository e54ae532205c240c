using GTA;
using GTA.Native;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Key bindings read from an ini file of Name=KeyName lines, parsed into Windows Forms Keys.
/// </summary>
class Settings
{
    private Dictionary<string, Keys> _settings = new Dictionary<string, Keys>();

    public void InitializeSettings()
    {
        if (File.Exists("scripts/TruckingMissions.ini"))
        {
            StreamReader Reader = new StreamReader("scripts/TruckingMissions.ini");
            try
            {
                while (Reader.Peek() != -1)
                {
                    string line = Reader.ReadLine();
                    if (line != null)
                    {
                        try
                        {
                            var splittedLine = line.Split('=');
                            TypeConverter keyConverter = TypeDescriptor.GetConverter(typeof(Keys));
                            // Accepts Keys enum names such as "NumPad8" or "H"; a lone digit such as
                            // "2" converts to its digit key (D2).
                            var keyConverted = keyConverter.ConvertFromString(splittedLine[1]);

                            // A line without '=' or with an unknown key name throws instead of
                            // returning null, and the empty catch then skips that line.
                            if (keyConverted != null)
                                _settings[splittedLine[0]] = (Keys)keyConverted;
                        }
                        catch { }
                    }
                }
            }
            finally
            {
                Reader.Close();
            }
        }
        else
        {
            StreamWriter Writer = new StreamWriter("scripts/TruckingMissions.ini");
            Writer.WriteLine("QuitMission=2");
            Writer.WriteLine("AttachTrailer=H");
            Writer.WriteLine("LogPosition=I");

            Writer.WriteLine("MenuUp=NumPad8");
            Writer.WriteLine("MenuDown=NumPad2");
            Writer.WriteLine("MenuSelect=NumPad5");
            Writer.Close();
            // Re-reads the defaults just written.
            InitializeSettings();
        }
    }

    public Keys RetrieveSetting(string key)
    {
        // Throws KeyNotFoundException for a binding missing from the file.
        return _settings[key];
    }
}
