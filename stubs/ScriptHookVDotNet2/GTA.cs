// Stand-in for the game's script host (its v2 scripting API): plain objects in place of the game's
// world, with only the members the mod calls. ScriptHost.cs plays the host program itself.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GTA.Math;
using GTA.Native;

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;

        internal void OnTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }

        internal void OnKeyDown(Keys key)
        {
            KeyDown?.Invoke(this, new KeyEventArgs(key));
        }
    }

    public static class Game
    {
        public static Player Player { get; internal set; }
        /// <summary>Milliseconds of game time.</summary>
        public static int GameTime { get; internal set; }
    }

    public sealed class Player
    {
        public Ped Character { get; } = new Ped();
        public int Money { get; set; }
        public int WantedLevel { get; set; }
    }

    public abstract class Entity
    {
        public Model Model { get; internal set; }
        public Vector3 Position { get; set; }
        public float Heading { get; set; }
        public int Health { get; set; } = 1000;
        public int MaxHealth { get; set; } = 1000;

        public Blip AddBlip()
        {
            Blip blip = World.CreateBlip(Position);
            blip.Entity = this;
            return blip;
        }

        public void Delete()
        {
            // Only a vehicle leaves World.Vehicles in this stub and nothing else changes, whereas
            // the library's Entity.Delete removes any entity from the game.
            World.Vehicles.Remove(this as Vehicle);
        }
    }

    public sealed class Ped : Entity
    {
        public Vehicle CurrentVehicle { get; internal set; }

        public bool IsInVehicle()
        {
            return CurrentVehicle != null;
        }
    }

    public sealed class Vehicle : Entity
    {
        public int Livery { get; set; }
        /// <summary>The trailer hitched to this vehicle, moved along with it.</summary>
        internal Vehicle Towed { get; set; }
    }

    public sealed class Blip
    {
        private Vector3 _position;
        internal Entity Entity { get; set; }

        public Vector3 Position
        {
            get { return Entity != null ? Entity.Position : _position; }
            set { _position = value; }
        }

        public bool ShowRoute { get; set; }

        public void Remove()
        {
            World.Blips.Remove(this);
        }
    }

    public static class World
    {
        internal static readonly List<Vehicle> Vehicles = new List<Vehicle>();
        internal static readonly List<Blip> Blips = new List<Blip>();

        public static Vehicle CreateVehicle(Model model, Vector3 position, float heading)
        {
            Vehicle vehicle = new Vehicle { Model = model, Position = position, Heading = heading };
            Vehicles.Add(vehicle);
            return vehicle;
        }

        public static Blip CreateBlip(Vector3 position)
        {
            Blip blip = new Blip { Position = position };
            Blips.Add(blip);
            return blip;
        }

        public static Vehicle[] GetAllVehicles()
        {
            return Vehicles.ToArray();
        }

        public static Blip[] GetActiveBlips()
        {
            return Blips.ToArray();
        }
    }

    public static class UI
    {
        /// <summary>Prints the message where the game shows it above the minimap.</summary>
        public static int Notify(string message)
        {
            Console.WriteLine("[notification] " + message);
            // This stub always returns 0, whereas the library's UI.Notify returns the
            // notification's handle.
            return 0;
        }
    }

    public struct Model
    {
        public Model(int hash)
        {
            Hash = hash;
        }

        public int Hash { get; }

        public static implicit operator Model(VehicleHash source)
        {
            return new Model((int)source);
        }

        public override string ToString()
        {
            return ((VehicleHash)Hash).ToString();
        }
    }

    public enum Font
    {
        ChaletLondon = 0,
        HouseScript = 1
    }

    public interface UIElement
    {
        void Draw();
    }

    public class UIRectangle : UIElement
    {
        /// <summary>
        /// This stub ignores size, whereas the library draws the rectangle at that size.
        /// </summary>
        public UIRectangle(Point position, Size size, Color color)
        {
            Position = position;
            Color = color;
        }

        public Point Position { get; set; }
        public Color Color { get; set; }

        /// <summary>A filled box draws nothing on a text screen.</summary>
        public virtual void Draw()
        {
        }
    }

    public class UIContainer : UIRectangle
    {
        public UIContainer(Point position, Size size, Color color) : base(position, size, color)
        {
        }

        public List<UIElement> Items { get; } = new List<UIElement>();

        public override void Draw()
        {
            foreach (UIElement item in Items)
            {
                item.Draw();
            }
        }
    }

    public class UIText : UIElement
    {
        /// <summary>
        /// This stub ignores scale, font and centering, whereas the library draws the text with
        /// them.
        /// </summary>
        public UIText(string caption, Point position, float scale, Color color, Font font, bool centered)
        {
            Caption = caption;
            Position = position;
            Color = color;
        }

        public string Caption { get; set; }
        public Point Position { get; set; }
        public Color Color { get; set; }

        /// <summary>Prints the caption; dark text, as on a highlighted row, is marked with "> ".</summary>
        public void Draw()
        {
            Console.WriteLine((Color.GetBrightness() < 0.5f ? "> " : "  ") + Caption.Replace("\n", "\n  "));
        }
    }
}
