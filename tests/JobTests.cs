using System.Globalization;
using System.IO;
using System.Linq;
using GTA;
using GTA.Math;
using Xunit;

/// <summary>
/// Drives the script as the host does: created by the host, then key presses and frames.
/// </summary>
public class JobTests : GameFolder
{
    private static void StartGame()
    {
        ScriptHost.Start();
        // Start clears every script, so a second StartGame gives a new script that reads the files
        // left on disk.
        ScriptHost.Load(typeof(TruckingMissions).Assembly);
    }

    private static string Run(params string[] commands)
    {
        return Screen(() => commands.ToList().ForEach(ScriptHost.Run));
    }

    private static string GoTo(Vector3 position)
    {
        return string.Format(CultureInfo.InvariantCulture, "goto {0} {1} {2}", position.X, position.Y, position.Z);
    }

    private static Mission[] Jobs()
    {
        MissionLoader loader = new MissionLoader();
        loader.InitializeMissions();
        return loader.RetrieveDefaultMissionList();
    }

    private static Vehicle Trailer
    {
        // The one vehicle other than the player's truck, or null once the trailer is deleted.
        get { return World.GetAllVehicles().SingleOrDefault(v => v != Game.Player.Character.CurrentVehicle); }
    }

    private static void TakeFirstJobAndHitch()
    {
        Run("NumPad5", "NumPad5");
        // Going to the trailer's own position puts the truck at distance 0, inside the hitch
        // radius.
        Run(GoTo(Trailer.Position), "H");
    }

    private static void DeliverFirstJob()
    {
        TakeFirstJobAndHitch();
        // After hitching, the only blip is the destination, and goto drags the towed trailer
        // there, so that same frame delivers.
        Run(GoTo(World.GetActiveBlips()[0].Position));
    }

    [Fact]
    public void StartWritesTheSettingsTheSaveAndTheDefaultJobs()
    {
        StartGame();
        Assert.True(File.Exists("scripts/TruckingMissions.ini"));
        Assert.True(File.Exists("scripts/TruckingMissions.sav"));
        Assert.True(File.Exists("scripts/DefaultTruckingMissions.xml"));
    }

    [Fact]
    public void MenuShowsOnlyTheJobsWhoseRequirementsAreDone()
    {
        StartGame();
        // An empty command only runs a frame, and a hidden menu draws nothing.
        Assert.Equal("", Run(""));
        string screen = Run("NumPad5");
        Assert.Contains("Container to Paleto Bay", screen);
        Assert.Contains("Stolen fuel", screen);
        Assert.DoesNotContain("Logs for the mill", screen);
    }

    [Fact]
    public void TakingAJobSpawnsItsTrailerWithABlipAndSetsTheWantedLevel()
    {
        StartGame();
        Run("NumPad5", "NumPad2", "NumPad5");
        Mission job = Jobs()[1];
        Vehicle trailer = Trailer;
        Assert.Equal(job.TrailerModel, trailer.Model);
        Assert.Equal(job.TrailerSpawn, trailer.Position);
        Assert.Equal(job.TrailerHeading, trailer.Heading);
        Assert.Equal(job.Livery, trailer.Livery);
        Assert.Equal(trailer.Position, Assert.Single(World.GetActiveBlips()).Position);
        Assert.Equal(2, Game.Player.WantedLevel);
        // While a job is active, the select key no longer opens the menu.
        Assert.Equal("", Run("NumPad5"));
    }

    [Fact]
    public void HitchingWorksOnlyNearTheTrailerAndThenShowsTheRoute()
    {
        StartGame();
        // H at the origin is out of range, so the trailer stays at its spawn and its blip shows no
        // route.
        Run("NumPad5", "NumPad5", "H", "goto 0 0 1");
        Assert.False(World.GetActiveBlips()[0].ShowRoute);
        Assert.Equal(Jobs()[0].TrailerSpawn, Trailer.Position);

        Run(GoTo(Trailer.Position), "H", "goto 0 0 1");
        Blip blip = Assert.Single(World.GetActiveBlips());
        Assert.True(blip.ShowRoute);
        Assert.Equal(Jobs()[0].Destination, blip.Position);
        Assert.Equal(new Vector3(0, 0, 1), Trailer.Position);
    }

    [Fact]
    public void DeliveryPaysRecordsTheJobOnceAndOpensTheJobsThatNeedIt()
    {
        StartGame();
        DeliverFirstJob();
        DeliverFirstJob();
        Assert.Equal(2 * Jobs()[0].Payout, Game.Player.Money);
        Assert.Null(Trailer);
        Assert.Empty(World.GetActiveBlips());
        Assert.Contains("MissionsDone=0|1|", File.ReadAllLines("scripts/TruckingMissions.sav"));
        Assert.Contains("Logs for the mill", Run("NumPad5"));
    }

    [Fact]
    public void TimeLimitFailsTheJobWithoutPay()
    {
        StartGame();
        // Waiting exactly the limit makes the elapsed time equal to it, which doesn't fail yet.
        // One more second does.
        Run("NumPad5", "NumPad5", "wait " + Jobs()[0].TimeLimit);
        Assert.NotNull(Trailer);
        Run("wait 1");
        Assert.Null(Trailer);
        Assert.Empty(World.GetActiveBlips());
        Assert.Equal(0, Game.Player.Money);
    }

    [Fact]
    public void DamageAboveMaxDamageFailsTheJob()
    {
        StartGame();
        TakeFirstJobAndHitch();
        // crash damages the truck and its towed trailer. Damage equal to the threshold is allowed,
        // and one more point fails.
        Run("crash " + Jobs()[0].DamageThreshold);
        Assert.NotNull(Trailer);
        Run("crash 1");
        Assert.Null(Trailer);
        Assert.Empty(World.GetActiveBlips());
    }

    [Fact]
    public void QuitClosesTheMenuAndAbandonsTheJob()
    {
        StartGame();
        Run("NumPad5");
        // The first D2 only closes the menu, so that frame draws nothing.
        Assert.Equal("", Run("D2"));
        Run("NumPad5", "NumPad5", "D2");
        Assert.Null(Trailer);
        Assert.Empty(World.GetActiveBlips());
    }

    [Fact]
    public void LogPositionAppendsThePlayersPositionAndHeading()
    {
        StartGame();
        Run("goto 1.5 -2 3", "I", "I");
        // Each press appends a line, and the heading is 0 because the player's heading is never
        // set.
        Assert.Equal(new[] { "1.5, -2, 3, 0", "1.5, -2, 3, 0" }, File.ReadAllLines("scripts/TruckingMissionCreatorLog.txt"));
    }

    [Fact]
    public void EditedKeyBindingsDriveTheScript()
    {
        // With MenuSelect bound to Enter, NumPad5 no longer opens the menu.
        File.WriteAllText("scripts/TruckingMissions.ini", "QuitMission=2\nAttachTrailer=H\nLogPosition=I\nMenuUp=NumPad8\nMenuDown=NumPad2\nMenuSelect=Enter\n");
        StartGame();
        Assert.Equal("", Run("NumPad5"));
        Assert.Contains("Container to Paleto Bay", Run("Enter"));
    }

    [Fact]
    public void ANewScriptReadsTheSavedProgressBack()
    {
        StartGame();
        DeliverFirstJob();
        StartGame();
        Assert.Contains("Logs for the mill", Run("NumPad5"));
    }
}
