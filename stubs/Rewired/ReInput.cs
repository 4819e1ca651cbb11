// Stand-in for the Rewired input library: ReInput (players, controllers) and the host's device API.
using System.Collections.Generic;

namespace Rewired
{
    /// <summary>Entry point: players, controllers, and the host's calls that create and drive devices.</summary>
    public static class ReInput
    {
        internal static readonly List<Player> gamePlayers = new List<Player>();
        internal static readonly List<Player> allPlayers = new List<Player>();
        internal static Keyboard keyboard;
        internal static readonly List<Joystick> joysticks = new List<Joystick>();

        public static bool isReady { get; private set; }
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();

        /// <summary>Host: creates playerCount game players plus the System player (last), the keyboard+mouse of player 0, and joystickCount joysticks ("Joystick 1"...), auto-assigned.</summary>
        public static void Setup(int playerCount, int joystickCount)
        {
            gamePlayers.Clear(); allPlayers.Clear(); joysticks.Clear();
            for (int i = 0; i < playerCount; i++) gamePlayers.Add(new Player(i, "Player" + i));
            allPlayers.AddRange(gamePlayers);
            allPlayers.Add(new Player(9999999, "System"));
            keyboard = new Keyboard();
            if (playerCount > 0) gamePlayers[0].controllers.Add(keyboard);
            for (int i = 0; i < joystickCount; i++) joysticks.Add(new Joystick(i, "Joystick " + (i + 1)));
            controllers.AutoAssignJoysticks();
            isReady = true;
        }

        /// <summary>Host: call once at the start of each frame; current button state becomes the previous frame's.</summary>
        public static void Tick()
        {
            if (keyboard != null) keyboard.Tick();
            foreach (Joystick j in joysticks) j.Tick();
        }

        /// <summary>Host: presses or releases an element (named after its action) of a device (-1 keyboard+mouse, 0.. joystick index).</summary>
        public static void SetButton(int device, string element, bool pressed)
        {
            Controller c = Device(device);
            if (pressed) c.buttons.Add(element); else c.buttons.Remove(element);
        }

        /// <summary>Host: sets the axis value (-1..1) of an element (named after its action) of a device (-1 keyboard+mouse, 0.. joystick index).</summary>
        public static void SetAxis(int device, string element, float value)
        {
            Device(device).axes[element] = value;
        }

        /// <summary>Host: the device with that number (-1 keyboard+mouse, 0.. joystick index).</summary>
        public static Controller Device(int device)
        {
            return device < 0 ? (Controller)keyboard : joysticks[device];
        }

        /// <summary>The players: game players by id, and all players with the System player last.</summary>
        public sealed class PlayerHelper
        {
            public int playerCount { get { return gamePlayers.Count; } }
            public IList<Player> AllPlayers { get { return allPlayers.AsReadOnly(); } }
            public Player GetPlayer(int playerId)
            {
                foreach (Player p in allPlayers) if (p.id == playerId) return p;
                return null;
            }
        }

        /// <summary>The connected controllers and joystick auto-assignment.</summary>
        public sealed class ControllerHelper
        {
            /// <summary>Gives each unassigned joystick (id order) to the next game player without one, skipping excluded players.</summary>
            public void AutoAssignJoysticks()
            {
                foreach (Joystick j in joysticks)
                {
                    if (j.owner != null) continue;
                    foreach (Player p in gamePlayers)
                    {
                        if (p.controllers.excludeFromControllerAutoAssignment || p.controllers.joystickCount > 0) continue;
                        p.controllers.Add(j);
                        break;
                    }
                }
            }

            public string[] GetControllerNames(ControllerType controllerType)
            {
                List<string> names = new List<string>();
                if (keyboard != null && controllerType == ControllerType.Keyboard) names.Add(keyboard.name);
                if (controllerType == ControllerType.Joystick) foreach (Joystick j in joysticks) names.Add(j.name);
                return names.ToArray();
            }
        }
    }
}
