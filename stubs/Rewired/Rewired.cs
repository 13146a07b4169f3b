// Replacement for the Rewired input library (Rewired.ReInput, Player, Joystick): ReInput.players
// holds 4 players whose actions the host sets as a device would (SetButton, SetAxis); GetButtonDown and
// GetButtonUp are true in the one frame after a change. A player's joysticks mirror the engine's
// joystick names, two vibration motors each.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();

        internal static void BeginFrame()
        {
            foreach (Player p in players.all) p.BeginFrame();
        }

        internal static void Clear()
        {
            foreach (Player p in players.all) p.Clear();
        }
    }

    public class PlayerHelper
    {
        /// <summary>
        /// The player count is fixed at four in this stub, while in Rewired it comes from the
        /// players configured for the project.
        /// </summary>
        internal readonly Player[] all = { new Player(), new Player(), new Player(), new Player() };
        public int playerCount => all.Length;
        public Player GetPlayer(int playerId) => all[playerId];
    }

    public class Player
    {
        readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        readonly HashSet<string> pendingDown = new HashSet<string>(), pendingUp = new HashSet<string>();
        public readonly ControllerHelper controllers = new ControllerHelper();

        /// <summary>Host side: a device presses or releases the action's button.</summary>
        public void SetButton(string action, bool pressed)
        {
            if (pressed && held.Add(action)) pendingDown.Add(action);
            if (!pressed && held.Remove(action)) pendingUp.Add(action);
        }

        /// <summary>Host side: a device moves the action's axis.</summary>
        public void SetAxis(string action, float value) => axes[action] = value;

        internal void Clear()
        {
            axes.Clear(); held.Clear(); down.Clear(); up.Clear(); pendingDown.Clear(); pendingUp.Clear();
            controllers.Clear();
        }

        internal void BeginFrame()
        {
            down.Clear(); down.UnionWith(pendingDown); pendingDown.Clear();
            up.Clear(); up.UnionWith(pendingUp); pendingUp.Clear();
        }

        public bool GetButton(string action) => held.Contains(action);
        public bool GetButtonDown(string action) => down.Contains(action);
        public bool GetButtonUp(string action) => up.Contains(action);
        public float GetAxis(string action) => axes.TryGetValue(action, out float v) ? v : 0f;

        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            foreach (Joystick joystick in controllers.Joysticks)
            {
                if (motorIndex < joystick.vibrationMotorCount) joystick.SetVibration(motorIndex, motorLevel, duration);
            }
        }
    }

    public class ControllerHelper
    {
        readonly List<Joystick> joysticks = new List<Joystick>();

        /// <summary>One joystick for each name the engine reports.</summary>
        public IList<Joystick> Joysticks
        {
            // Every player gets every joystick here, unlike Rewired, where each player holds only
            // the joysticks assigned to it.
            get
            {
                while (joysticks.Count < Engine.joystickNames.Length) joysticks.Add(new Joystick(Engine.joystickNames[joysticks.Count]));
                if (joysticks.Count > Engine.joystickNames.Length) joysticks.RemoveRange(Engine.joystickNames.Length, joysticks.Count - Engine.joystickNames.Length);
                return joysticks;
            }
        }

        public int joystickCount => Joysticks.Count;
        internal void Clear() => joysticks.Clear();
    }

    public class Joystick
    {
        public readonly string name;
        /// <summary>
        /// Each joystick has two motors in this stub, whatever the device, while Rewired reports
        /// the device's own count.
        /// </summary>
        readonly float[] levels = new float[2];
        readonly float[] durations = new float[2];
        public Joystick(string name) { this.name = name; }
        public int vibrationMotorCount => levels.Length;
        /// <summary>
        /// Duration is only stored; nothing counts it down, unlike Rewired, which stops the motor
        /// once the duration passes.
        /// </summary>
        public void SetVibration(int motorIndex, float motorLevel, float duration) { levels[motorIndex] = motorLevel; durations[motorIndex] = duration; }
        public float GetVibration(int motorIndex) => levels[motorIndex];
        public float GetVibrationDuration(int motorIndex) => durations[motorIndex];
    }
}
