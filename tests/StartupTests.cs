/*
 * Checks the parts the script builds on, each used directly: the job loader's default and custom
 * files, the save's key/value store, the default keys and the menu's selection and scrolling. Each
 * test starts in a new folder with an empty scripts/.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using Xunit;

public class StartupTests : GameFolder
{
    private const string DefaultJobs = "scripts/DefaultTruckingMissions.xml";

    /// <summary>
    /// Builds one custom job in the XML layout the loader reads. The extra text goes just before
    /// the closing tag, e.g. a Livery element.
    /// </summary>
    private static string Job(int id, string activated, string extra)
    {
        return "<Mission><Activated>" + activated + "</Activated><Name>Custom</Name><Description>d</Description><ID>" + id
            + "</ID><Requirement>0</Requirement><TrailerModel>Tanker</TrailerModel><TrailerPosX>1.5</TrailerPosX><TrailerPosY>2</TrailerPosY>"
            + "<TrailerPosZ>3</TrailerPosZ><TrailerHeading>4</TrailerHeading><DestinationX>5</DestinationX><DestinationY>6</DestinationY>"
            + "<DestinationZ>7</DestinationZ><Payment>100</Payment><MaxDamage>50</MaxDamage><TimeLimit>60</TimeLimit><Wanted>0</Wanted>" + extra + "</Mission>";
    }

    [Fact]
    public void FirstStartWritesTheDefaultJobsAndLaterStartsReadTheEditedFile()
    {
        MissionLoader loader = new MissionLoader();
        loader.InitializeMissions();
        Mission first = loader.RetrieveDefaultMissionList()[0];
        Assert.Equal(new[] { 1, 2, 3 }, loader.RetrieveDefaultMissionList().Select(m => m.Id));
        Assert.Equal((Model)VehicleHash.Trailers2, first.TrailerModel);
        Assert.Equal(2, first.Livery);

        // Loading again after editing the written file returns the edited name, so once the file
        // exists it is read, not replaced.
        File.WriteAllText(DefaultJobs, File.ReadAllText(DefaultJobs).Replace("Stolen fuel", "Edited"));
        MissionLoader again = new MissionLoader();
        again.InitializeMissions();
        Assert.Equal("Edited", again.RetrieveDefaultMissionList()[1].Name);
        Assert.Contains("Edited", File.ReadAllText(DefaultJobs));
    }

    [Fact]
    public void OnlyActivatedCustomJobsLoadWithTheirLivery()
    {
        // Job 7 is activated with "True" and job 8 with "false". Only job 7 loads, and job 8 ends
        // up in neither list.
        File.WriteAllText("scripts/CustomTruckingMissions.xml", "<Missions>" + Job(7, "True", "<Livery>4</Livery>") + Job(8, "false", "") + "</Missions>");
        MissionLoader loader = new MissionLoader();
        loader.InitializeMissions();
        Mission custom = Assert.Single(loader.RetrieveCustomMissionList());
        Assert.Equal(7, custom.Id);
        Assert.Equal(4, custom.Livery);
        Assert.Equal(1.5f, custom.TrailerSpawn.X);
        Assert.DoesNotContain(loader.RetrieveDefaultMissionList(), m => m.Id == 8);
    }

    [Fact]
    public void SaveWritesDefaultsAndANewSaveReadsBackWhatWasWritten()
    {
        Savegame save = new Savegame();
        save.InitializeSavegame();
        Assert.Equal("0|", save.RetrieveSaveData("MissionsDone"));
        save.WriteSavedata("MissionsDone", "0|4|");
        // A missing key gives the default passed in. The later read without a default shows that
        // this default was written to the file too.
        Assert.Equal("5", save.RetrieveSaveData("Missing", "5"));
        // A blank first line is added to check that the reader passes over it.
        File.WriteAllText("scripts/TruckingMissions.sav", "\n" + File.ReadAllText("scripts/TruckingMissions.sav"));

        Savegame later = new Savegame();
        later.InitializeSavegame();
        Assert.Equal("0|4|", later.RetrieveSaveData("MissionsDone"));
        Assert.Equal("5", later.RetrieveSaveData("Missing"));
        // ActiveTruck is one of the values written on first start.
        Assert.Equal("Hauler", later.RetrieveSaveData("ActiveTruck"));
    }

    [Fact]
    public void SettingsWriteTheDefaultKeys()
    {
        Settings settings = new Settings();
        settings.InitializeSettings();
        Assert.Equal(Keys.NumPad8, settings.RetrieveSetting("MenuUp"));
        Assert.Equal(Keys.D2, settings.RetrieveSetting("QuitMission"));
        Assert.Equal(Keys.H, settings.RetrieveSetting("AttachTrailer"));
    }

    private static UiMenu Menu(int items)
    {
        UiMenu menu = new UiMenu("Jobs") { SetMenuUp = Keys.NumPad8, SetMenuDown = Keys.NumPad2, Visible = true };
        for (int i = 0; i < items; i++)
        {
            // Two-digit names stop a check for one row from matching another, as "Job 1" would
            // match inside "Job 10".
            menu.AddItem("Job " + i.ToString("00"), "Text " + i);
        }
        return menu;
    }

    [Fact]
    public void MenuMovesOneRowAtATimeAndStopsAtTheEnds()
    {
        UiMenu menu = Menu(3);
        menu.ProcessKey(Keys.NumPad8);
        // Up on the first row stays at 0.
        Assert.Equal(0, menu.CurrentSelection);
        menu.ProcessKey(Keys.NumPad2);
        Assert.Equal(1, menu.CurrentSelection);
        Assert.Contains("Text 1", Screen(menu.Draw));
        menu.ProcessKey(Keys.NumPad2);
        menu.ProcessKey(Keys.NumPad2);
        // Two more downs stop at the last row, 2, which draws with the highlight marker.
        Assert.Equal(2, menu.CurrentSelection);
        Assert.Contains("> Job 02", Screen(menu.Draw));

        UiMenu empty = Menu(0);
        empty.ProcessKey(Keys.NumPad2);
        // An empty menu ignores the key and still draws its title.
        Assert.Contains("Jobs", Screen(empty.Draw));
    }

    [Fact]
    public void MenuScrollsPastTheTenthRow()
    {
        UiMenu menu = Menu(12);
        Assert.Contains("Job 00", Screen(menu.Draw));
        for (int i = 0; i < 10; i++)
        {
            menu.ProcessKey(Keys.NumPad2);
        }
        string screen = Screen(menu.Draw);
        // Ten downs select row 10. The view has scrolled, so row 0 is no longer shown and row 11
        // is not shown yet.
        Assert.Contains("> Job 10", screen);
        Assert.DoesNotContain("Job 00", screen);
        Assert.DoesNotContain("Job 11", screen);
    }
}
