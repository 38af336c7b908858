// Stand-in for Unity Standard Assets' CrossPlatformInput: buttons and axes read what the host
// pressed this frame (SetButtonDown, SetAxis); the engine clears them at the end of the frame.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly HashSet<string> pressed = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void SetButtonDown(string name) => pressed.Add(name);
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static bool GetButtonDown(string name) => pressed.Contains(name);
        public static float GetAxisRaw(string name) => axes.TryGetValue(name, out var v) ? v : 0f;

        internal static void EndFrame()
        {
            pressed.Clear();
            axes.Clear();
        }
    }
}
