/*
 * Holds the fixed settings of one trucking job: trailer model, its spawn point and heading,
 * destination, base payout, damage threshold, time limit, wanted value, the required-missions text
 * and an id. The constructor sets all of them once and exposes them read-only. Only Name,
 * Description and Livery have setters.
 */
using System.Xml.Schema;
using GTA;
using GTA.Math;
using GTA.Native;

class Mission
{
    private string _name;
    private string _description;
    private Model _trailer;
    private Vector3 _trailerSpawn;
    private float _trailerHeading;
    private Vector3 _destination;
    private int _basePayout;
    private int _damageThreshold;
    private int _timeLimit;
    /// <summary>
    /// Defaults to -1 when the constructor call leaves it out.
    /// </summary>
    private int _wanted;
    private string _requirement;
    private int _id;
    /// <summary>
    /// This is not a constructor argument, so it stays 0 until a caller assigns Livery.
    /// </summary>
    private int _livery;

    public Mission(string name, string description, int id, string requirement, Model trailer, Vector3 trailerSpawn, float trailerHeading, Vector3 destination, int basePayout, int damageThreshold, int timeLimit, int wanted = -1)
    {
        _name = name;
        _description = description;
        _id = id;
        _requirement = requirement;
        _trailer = trailer;
        _trailerSpawn = trailerSpawn;
        _trailerHeading = trailerHeading;
        _destination = destination;
        _basePayout = basePayout;
        _damageThreshold = damageThreshold;
        _timeLimit = timeLimit;
        _wanted = wanted;
    }

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }
    public string Description
    {
        get { return _description; }
        set { _description = value; }
    }
    public Model TrailerModel
    {
        get { return _trailer; }
    }
    public Vector3 TrailerSpawn
    {
        get { return _trailerSpawn; }
    }
    public float TrailerHeading
    {
        get { return _trailerHeading; }
    }
    public Vector3 Destination
    {
        get { return _destination; }
    }
    /// <summary>
    /// Returns the base payout unchanged; nothing in this class adjusts it.
    /// </summary>
    public int Payout
    {
        get { return _basePayout; }
    }
    public int DamageThreshold
    {
        get { return _damageThreshold; }
    }
    public int TimeLimit
    {
        get { return _timeLimit; }
    }
    public int Wanted
    {
        get { return _wanted; }
    }
    /// <summary>
    /// Returns the requirement text exactly as given to the constructor; nothing here parses it.
    /// </summary>
    public string MissionsRequired
    {
        get { return _requirement; }
    }
    public int Id
    {
        get { return _id; }
    }
    public int Livery
    {
        get { return _livery; }
        set { _livery = value; }
    }
}
