// Stand-in for the Rewired input library: controllers (devices) and their element state.
using System.Collections.Generic;

namespace Rewired
{
    public enum ControllerType { Keyboard, Joystick }

    /// <summary>A device; its elements are named after the actions they drive.</summary>
    public abstract class Controller
    {
        public int id { get; protected set; }
        public string name { get; protected set; }
        public ControllerType type { get; protected set; }

        internal Player owner;
        internal HashSet<string> buttons = new HashSet<string>();
        internal HashSet<string> previous = new HashSet<string>();
        internal readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        internal void Tick()
        {
            previous = new HashSet<string>(buttons);
        }
    }

    /// <summary>The keyboard and mouse, held by player 0.</summary>
    public sealed class Keyboard : Controller
    {
        internal Keyboard() { id = 0; name = "Keyboard and Mouse"; type = ControllerType.Keyboard; }
    }

    /// <summary>A gamepad with two vibration motors; vibration is only kept as state.</summary>
    public sealed class Joystick : Controller
    {
        readonly float[] motorLevel = new float[2];

        public bool supportsVibration { get { return true; } }
        public int vibrationMotorCount { get { return motorLevel.Length; } }

        internal Joystick(int id, string name) { this.id = id; this.name = name; type = ControllerType.Joystick; }

        /// <summary>Sets a motor's level (0..1); the duration is not kept.</summary>
        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            this.motorLevel[motorIndex] = motorLevel;
        }
    }
}

namespace Rewired.Data.Mapping
{
    /// <summary>Placeholder so `using Rewired.Data.Mapping;` resolves; nothing in it is used.</summary>
    public static class MappingPlaceholder { }
}
