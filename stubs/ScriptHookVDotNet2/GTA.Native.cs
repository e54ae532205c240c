// Stand-in for the game's script host (its v2 scripting API): the one native function the mod calls,
// done on the stand-in's world, and the vehicle models the jobs name.
namespace GTA.Native
{
    public enum VehicleHash : uint
    {
        Hauler,
        Trailers2,
        TrailerLogs,
        Tanker
    }

    public enum Hash : ulong
    {
        ATTACH_VEHICLE_TO_TRAILER
    }

    public class InputArgument
    {
        internal readonly object Value;

        public InputArgument(object value)
        {
            Value = value;
        }

        public static implicit operator InputArgument(Vehicle value)
        {
            return new InputArgument(value);
        }

        public static implicit operator InputArgument(float value)
        {
            return new InputArgument(value);
        }
    }

    public static class Function
    {
        public static void Call(Hash hash, params InputArgument[] arguments)
        {
            // ATTACH_VEHICLE_TO_TRAILER, the only hash here: (vehicle, trailer, radius): hitches only when the trailer is within the radius.
            Vehicle vehicle = (Vehicle)arguments[0].Value, trailer = (Vehicle)arguments[1].Value;
            if (vehicle.Position.DistanceTo(trailer.Position) <= (float)arguments[2].Value)
            {
                vehicle.Towed = trailer;
            }
        }
    }
}
