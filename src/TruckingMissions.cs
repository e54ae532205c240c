/*
 * Runs trucking jobs. On creation it loads the settings, the save and the job lists, and fills the
 * menu with the jobs whose requirements the save marks done. After that it reacts to key presses
 * and frames. A key press drives the menu, takes the highlighted job, abandons the active one,
 * hitches the trailer or logs the player's position, and each frame checks the active job for
 * timeout, damage or delivery. StartMission sets _activeMission, _trailer, _blip and _startTime
 * together, and the trailer checks run only while _activeMission is set.
 */
using GTA;
using GTA.Native;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

/// <summary>
/// The script the host creates: joins the settings, the save, the loaded jobs and the menu to the
/// host's key presses and frames, and runs one job at a time.
/// </summary>
public class TruckingMissions : Script
{
    /// <summary>
    /// Used both for the player's distance check before hitching and as the radius argument of the
    /// native attach call.
    /// </summary>
    private const float AttachRadius = 10f;
    /// <summary>
    /// Measured from the trailer, not the player, to the destination.
    /// </summary>
    private const float DeliveryRadius = 5f;

    private Settings _settings = new Settings();
    private Savegame _savegame = new Savegame();
    private MissionLoader _missionLoader = new MissionLoader();
    private UiMenu _menu = new UiMenu("Trucking Jobs");
    /// <summary>
    /// The jobs shown in the menu, in its order, so CurrentSelection indexes this list.
    /// </summary>
    private List<Mission> _menuMissions = new List<Mission>();
    private Mission _activeMission;
    private Vehicle _trailer;
    private Blip _blip;
    /// <summary>
    /// Game time in milliseconds at the start of the job. The job's TimeLimit is in seconds.
    /// </summary>
    private int _startTime;

    public TruckingMissions()
    {
        _settings.InitializeSettings();
        _savegame.InitializeSavegame();
        _missionLoader.InitializeMissions();
        // The menu's up and down keys are copied once here, while the other keys are looked up on
        // each press.
        _menu.SetMenuUp = _settings.RetrieveSetting("MenuUp");
        _menu.SetMenuDown = _settings.RetrieveSetting("MenuDown");
        FillMenu();
        Tick += OnTick;
        KeyDown += OnKeyDown;
    }

    /// <summary>
    /// Lists default then custom jobs whose required IDs are all in the save's MissionsDone.
    /// </summary>
    private void FillMenu()
    {
        // Without the key, "0|" is used, which splits into "0" and an empty string, so jobs
        // requiring "0" are open from the start. After job 1 is delivered the value is "0|1|", and
        // a job requiring "0|1" passes.
        string[] missionsDone = _savegame.RetrieveSaveData("MissionsDone", "0|").Split('|');
        _menu.Clear();
        _menuMissions.Clear();
        foreach (Mission mission in _missionLoader.RetrieveDefaultMissionList().Concat(_missionLoader.RetrieveCustomMissionList()))
        {
            if (mission.MissionsRequired.Split('|').All(id => missionsDone.Contains(id)))
            {
                _menuMissions.Add(mission);
                _menu.AddItem(mission.Name, mission.Description);
            }
        }
    }

    private void OnKeyDown(object sender, KeyEventArgs e)
    {
        if (_menu.Visible)
        {
            // While the menu is shown it sees every key first, so its up and down keys act before
            // the checks below.
            _menu.ProcessKey(e.KeyCode);
        }

        if (e.KeyCode == _settings.RetrieveSetting("MenuSelect"))
        {
            if (_menu.Visible)
            {
                _menu.Visible = false;
                // The same key opens the menu and, on a second press, takes the highlighted job.
                // The index only matches because _menuMissions mirrors the menu's items.
                StartMission(_menuMissions[_menu.CurrentSelection]);
            }
            // An empty menu has no job to take.
            else if (_activeMission == null && _menu.Size > 0)
            {
                _menu.Visible = true;
            }
        }
        else if (e.KeyCode == _settings.RetrieveSetting("QuitMission"))
        {
            if (_menu.Visible)
            {
                // Quit closes the menu first, and only a press with the menu hidden abandons the
                // job.
                _menu.Visible = false;
            }
            else if (_activeMission != null)
            {
                EndMission("Job abandoned.");
            }
        }
        else if (e.KeyCode == _settings.RetrieveSetting("AttachTrailer"))
        {
            Ped player = Game.Player.Character;
            if (_activeMission != null && player.IsInVehicle() && player.CurrentVehicle.Position.DistanceTo(_trailer.Position) < AttachRadius)
            {
                Function.Call(Hash.ATTACH_VEHICLE_TO_TRAILER, player.CurrentVehicle, _trailer, AttachRadius);
                // The trailer's blip is swapped for the destination's, so one blip exists per job
                // for EndMission to remove.
                _blip.Remove();
                _blip = World.CreateBlip(_activeMission.Destination);
                _blip.ShowRoute = true;
                UI.Notify("Trailer attached: deliver it to the marked destination.");
            }
        }
        else if (e.KeyCode == _settings.RetrieveSetting("LogPosition"))
        {
            Ped player = Game.Player.Character;
            // The invariant culture keeps the decimal point a dot: a player at (1.5, -2, 3) facing
            // 0 logs "1.5, -2, 3, 0".
            _missionLoader.LogToFile(string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}", player.Position.X, player.Position.Y, player.Position.Z, player.Heading));
            UI.Notify("Position logged to TruckingMissionCreatorLog.txt.");
        }
    }

    private void StartMission(Mission mission)
    {
        _activeMission = mission;
        _trailer = World.CreateVehicle(mission.TrailerModel, mission.TrailerSpawn, mission.TrailerHeading);
        _trailer.Livery = mission.Livery;
        _blip = _trailer.AddBlip();
        // A job with Wanted 0 keeps whatever wanted level the player already has.
        if (mission.Wanted > 0)
        {
            Game.Player.WantedLevel = mission.Wanted;
        }
        _startTime = Game.GameTime;
        UI.Notify(mission.Name + ": pick up the marked trailer.");
    }

    private void OnTick(object sender, EventArgs e)
    {
        _menu.Draw();
        if (_activeMission == null)
        {
            return;
        }

        // The comparison is strict, so with a 60 s limit the job still runs at 60000 ms and fails
        // from 60001 ms. The checks run in order, so at most one outcome happens per frame.
        if (Game.GameTime - _startTime > _activeMission.TimeLimit * 1000)
        {
            EndMission("Out of time: job failed.");
        }
        else if (_trailer.MaxHealth - _trailer.Health > _activeMission.DamageThreshold)
        {
            // With health 1000/1000 and a threshold of 200, health 800 still passes and 799 fails.
            EndMission("The trailer is too damaged: job failed.");
        }
        else if (_trailer.Position.DistanceTo(_activeMission.Destination) < DeliveryRadius)
        {
            // A repeat delivery pays again, but its ID is added only if it isn't listed yet, e.g.
            // "0|" becomes "0|1|".
            Game.Player.Money += _activeMission.Payout;
            string missionsDone = _savegame.RetrieveSaveData("MissionsDone", "0|");
            if (!missionsDone.Split('|').Contains(_activeMission.Id.ToString()))
            {
                _savegame.WriteSavedata("MissionsDone", missionsDone + _activeMission.Id + "|");
            }
            EndMission("Delivered: $" + _activeMission.Payout + " paid.");
            // Refilling after EndMission lists the jobs this ID has just unlocked.
            FillMenu();
        }
    }

    private void EndMission(string notice)
    {
        _trailer.Delete();
        _blip.Remove();
        _activeMission = null;
        UI.Notify(notice);
    }
}
