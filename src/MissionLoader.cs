/*
 * Builds Mission objects from two XML files in the scripts folder and keeps default and custom
 * missions in separate lists. The default file is written from an embedded resource when it is
 * missing or a rewrite is requested, and is then read. The custom file is read only if it is
 * present. Each child of the root element becomes a map from its child element names to their
 * text, and only entries whose Activated value is "true", in any letter case, become missions. The
 * lists are never cleared, so each InitializeMissions call appends the same missions again.
 */
using GTA;
using System;
using GTA.Native;
using System.Windows.Forms;
using System.IO;
using GTA.Math;
using System.Reflection;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Globalization;

class MissionLoader
{
    private List<Mission> _missions = new List<Mission>();
    private List<Mission> _customMissions = new List<Mission>();

    public void InitializeMissions(bool writeNewFile = false)
    {
        // Passing writeNewFile true skips loading and overwrites the existing default file with
        // the embedded copy.
        if(File.Exists("scripts/DefaultTruckingMissions.xml") && !writeNewFile)
        {
            XmlDocument defaultMissionsFile = new XmlDocument();
            defaultMissionsFile.Load("scripts/DefaultTruckingMissions.xml");

            foreach (XmlNode mission in defaultMissionsFile.DocumentElement.ChildNodes)
            {
                Dictionary<string, string> misMap = new Dictionary<string, string>();
                foreach (XmlNode item in mission.ChildNodes)
                {
                    // If a mission repeats an element name, the later value overwrites the earlier
                    // one.
                    misMap[item.Name] = item.InnerText;
                }

                // Every key read below except Livery must be present. A missing key throws
                // KeyNotFoundException and a malformed number throws FormatException, and nothing
                // in this method catches either.
                if (misMap["Activated"].ToLower() == "true")
                {
                    // Coordinates and heading are parsed with the invariant culture, so "1234.5"
                    // reads as 1234.5 even where the system uses a comma as the decimal separator.
                    Mission mis = new Mission(
                        misMap["Name"],
                        misMap["Description"],
                        Convert.ToInt32(misMap["ID"]),
                        misMap["Requirement"],

                        GetTrailerHashFromString(misMap["TrailerModel"]),
                        new Vector3(float.Parse(misMap["TrailerPosX"], CultureInfo.InvariantCulture.NumberFormat), float.Parse(misMap["TrailerPosY"], CultureInfo.InvariantCulture.NumberFormat),
                                        float.Parse(misMap["TrailerPosZ"], CultureInfo.InvariantCulture.NumberFormat)),
                        float.Parse(misMap["TrailerHeading"], CultureInfo.InvariantCulture.NumberFormat),

                        new Vector3(float.Parse(misMap["DestinationX"], CultureInfo.InvariantCulture.NumberFormat),
                                    float.Parse(misMap["DestinationY"], CultureInfo.InvariantCulture.NumberFormat),
                                    float.Parse(misMap["DestinationZ"], CultureInfo.InvariantCulture.NumberFormat)),

                        Convert.ToInt32(misMap["Payment"]),
                        Convert.ToInt32(misMap["MaxDamage"]),
                        Convert.ToInt32(misMap["TimeLimit"]),
                        Convert.ToInt32(misMap["Wanted"]));


                    // Livery is optional; without it the mission keeps Livery 0.
                    if (misMap.ContainsKey("Livery")) {
                        mis.Livery = Convert.ToInt32(misMap["Livery"]);
                    }

                    _missions.Add(mis);
                }
            }
        }
        else
        {
            StreamWriter missionConfig = new StreamWriter("scripts/DefaultTruckingMissions.xml");
            Assembly assembly = Assembly.GetExecutingAssembly();
            // The name must match the embedded resource exactly, because GetManifestResourceStream
            // returns null when no resource matches.
            string resourceName = "TruckingMissions.DefaultMissions.xml";
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                missionConfig.Write(reader.ReadToEnd());
            }
            missionConfig.Close();
            // The recursive call passes writeNewFile false and the file now exists, so it loads
            // the defaults and then the custom file. The return keeps this outer call from loading
            // the custom file a second time.
            InitializeMissions();
            return;
        }

        // Without this file the custom list stays empty.
        if (File.Exists("scripts/CustomTruckingMissions.xml"))
        {
            XmlDocument customMissionsFile = new XmlDocument();
            customMissionsFile.Load("scripts/CustomTruckingMissions.xml");

            foreach (XmlNode mission in customMissionsFile.DocumentElement.ChildNodes)
            {
                Dictionary<string, string> misMap = new Dictionary<string, string>();
                foreach (XmlNode item in mission.ChildNodes)
                {
                    misMap[item.Name] = item.InnerText;
                }

                if (misMap["Activated"].ToLower() == "true")
                {
                    // Uses the same fields and parsing rules as the default missions.
                    Mission mis = new Mission(misMap["Name"], misMap["Description"], Convert.ToInt32(misMap["ID"]), misMap["Requirement"],
                        GetTrailerHashFromString(misMap["TrailerModel"]), new Vector3(float.Parse(misMap["TrailerPosX"], CultureInfo.InvariantCulture.NumberFormat),
                        float.Parse(misMap["TrailerPosY"], CultureInfo.InvariantCulture.NumberFormat), float.Parse(misMap["TrailerPosZ"], CultureInfo.InvariantCulture.NumberFormat)),
                        float.Parse(misMap["TrailerHeading"], CultureInfo.InvariantCulture.NumberFormat), new Vector3(float.Parse(misMap["DestinationX"], CultureInfo.InvariantCulture.NumberFormat),
                        float.Parse(misMap["DestinationY"], CultureInfo.InvariantCulture.NumberFormat), float.Parse(misMap["DestinationZ"], CultureInfo.InvariantCulture.NumberFormat)),
                        Convert.ToInt32(misMap["Payment"]), Convert.ToInt32(misMap["MaxDamage"]), Convert.ToInt32(misMap["TimeLimit"]), Convert.ToInt32(misMap["Wanted"]));

                    if (misMap.ContainsKey("Livery"))
                    {
                        mis.Livery = Convert.ToInt32(misMap["Livery"]);
                    }

                    _customMissions.Add(mis);
                }
            }
        }
    }

    /// <summary>
    /// ToArray returns a new array, so callers can't change the list, though they share the same
    /// Mission objects.
    /// </summary>
    public Mission[] RetrieveDefaultMissionList()
    {
        return _missions.ToArray();
    }

    public Mission[] RetrieveCustomMissionList()
    {
        return _customMissions.ToArray();
    }

    public VehicleHash GetTrailerHashFromString(string trailerName)
    {
        // Enum.Parse is case-sensitive here and throws ArgumentException for a name that matches
        // no VehicleHash member. A numeric string is taken as the underlying value.
        return (VehicleHash)Enum.Parse(typeof(VehicleHash), trailerName);
    }

    public void LogToFile(string text)
    {
        // File.AppendText creates the log if needed and adds to its end, and each entry ends with
        // "\n".
        using (var tw = File.AppendText("scripts/TruckingMissionCreatorLog.txt"))
        {
            tw.Write(text + "\n");
        }
    }
}
