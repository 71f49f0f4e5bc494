// Stand-in for the engine's Input (UnityEngine): mouse, touch and keys, fed from a script of input
// events on given frames (the Player's replay of a person's moves).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        /// <summary>One scripted input event; Engine applies it at the start of its frame.</summary>
        public struct ScriptedEvent
        {
            public int frame;
            public string kind; // "down", "move", "up", "keydown", "keyup"
            public Vector3 position;
            public KeyCode key;
        }

        static readonly List<ScriptedEvent> s_Script = new List<ScriptedEvent>();
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static bool s_Button;
        static bool s_ButtonDown;
        static bool s_ButtonUp;
        static Vector3 s_MousePosition;

        public static bool multiTouchEnabled = true;

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_Button;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_ButtonDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_ButtonUp;
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Keys.Contains(key);
        }

        /// <summary>Not engine API: queues a scripted event for the Player or a test.</summary>
        public static void Script(ScriptedEvent e)
        {
            s_Script.Add(e);
        }

        internal static void Reset()
        {
            s_Script.Clear();
            s_Keys.Clear();
            s_Button = s_ButtonDown = s_ButtonUp = false;
            s_MousePosition = Vector3.zero;
        }

        internal static void BeginFrame()
        {
            s_ButtonDown = s_ButtonUp = false;
            foreach (ScriptedEvent e in s_Script.ToArray())
            {
                if (e.frame > Engine.frameCount)
                {
                    continue;
                }
                s_Script.Remove(e);
                switch (e.kind)
                {
                    case "down":
                        s_MousePosition = e.position;
                        s_Button = s_ButtonDown = true;
                        break;
                    case "move":
                        s_MousePosition = e.position;
                        break;
                    case "up":
                        s_MousePosition = e.position;
                        s_Button = false;
                        s_ButtonUp = true;
                        break;
                    case "keydown":
                        s_Keys.Add(e.key);
                        break;
                    case "keyup":
                        s_Keys.Remove(e.key);
                        break;
                }
            }
        }
    }
}
