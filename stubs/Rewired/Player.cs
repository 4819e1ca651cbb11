// Stand-in for the Rewired input library: Player, reading actions from the devices it holds.
using System.Collections.Generic;

namespace Rewired
{
    /// <summary>One input player; an action is read from the same-named elements of its devices.</summary>
    public class Player
    {
        public int id { get; private set; }
        public string name { get; set; }
        public ControllerHelper controllers { get; private set; }

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            controllers = new ControllerHelper(this);
        }

        public bool GetButton(string actionName)
        {
            foreach (Controller c in controllers.all) if (c.buttons.Contains(actionName)) return true;
            return false;
        }

        public bool GetButtonDown(string actionName)
        {
            // Down and up compare the current buttons with the snapshot taken at the last
            // ReInput.Tick, so they depend on the host calling Tick once per frame. Rewired keeps
            // this per-frame state itself.
            return GetButton(actionName) && !GetButtonPrev(actionName);
        }

        public bool GetButtonUp(string actionName)
        {
            return !GetButton(actionName) && GetButtonPrev(actionName);
        }

        bool GetButtonPrev(string actionName)
        {
            foreach (Controller c in controllers.all) if (c.previous.Contains(actionName)) return true;
            return false;
        }

        /// <summary>Sum of the devices' axis values for the action (a pressed button counts 1), clamped to -1..1.</summary>
        public float GetAxis(string actionName)
        {
            float v = 0f;
            foreach (Controller c in controllers.all)
            {
                float a;
                if (c.axes.TryGetValue(actionName, out a)) v += a;
                if (c.buttons.Contains(actionName)) v += 1f;
            }
            return v < -1f ? -1f : v > 1f ? 1f : v;
        }

        public float GetAxisRaw(string actionName)
        {
            // This stub returns the same value as GetAxis. In Rewired, the raw value leaves out
            // the Input Behavior processing that GetAxis applies.
            return GetAxis(actionName);
        }

        public bool GetAnyButtonDown()
        {
            foreach (Controller c in controllers.all)
                foreach (string b in c.buttons) if (!c.previous.Contains(b)) return true;
            return false;
        }

        public bool GetAnyButtonUp()
        {
            foreach (Controller c in controllers.all)
                foreach (string b in c.previous) if (!c.buttons.Contains(b)) return true;
            return false;
        }

        /// <summary>The devices this player holds.</summary>
        public sealed class ControllerHelper
        {
            readonly Player player;
            internal readonly List<Controller> all = new List<Controller>();
            readonly List<Joystick> joysticks = new List<Joystick>();

            public bool excludeFromControllerAutoAssignment { get; set; }
            public int joystickCount { get { return joysticks.Count; } }
            public IList<Joystick> Joysticks { get { return joysticks.AsReadOnly(); } }

            internal ControllerHelper(Player player) { this.player = player; }

            internal void Add(Controller c)
            {
                if (c.owner != null) c.owner.controllers.Remove(c);
                c.owner = player;
                all.Add(c);
                if (c is Joystick) joysticks.Add((Joystick)c);
            }

            internal void Remove(Controller c)
            {
                c.owner = null;
                all.Remove(c);
                if (c is Joystick) joysticks.Remove((Joystick)c);
            }

            /// <summary>Unassigns every device of type T from this player.</summary>
            public void ClearControllersOfType<T>() where T : Controller
            {
                foreach (Controller c in all.ToArray()) if (c is T) Remove(c);
            }
        }
    }
}
