// Stand-in for the engine's Input (UnityEngine): mouse, touch and keys, fed from a script of input
// events on given frames (the Player's replay of a person's moves); and the engine's mouse messages
// (OnMouseDown/Up/Enter/Over/Exit) to the collider under the pointer. A scripted click on a UI
// object is delivered through the event system as a pointer click.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Input
    {
        /// <summary>One scripted input event; Engine applies it at the start of its frame.</summary>
        public struct ScriptedEvent
        {
            public int frame;
            public string kind; // "down", "move", "up", "keydown", "keyup", "click"
            public Vector3 position;
            public KeyCode key;
            /// <summary>For "click": the hierarchy path of the object clicked (the whole path in the loaded scenes, or its end).</summary>
            public string path;
        }

        static readonly List<ScriptedEvent> s_Script = new List<ScriptedEvent>();
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static bool s_Button;
        static bool s_ButtonDown;
        static bool s_ButtonUp;
        static Vector3 s_MousePosition;
        static GameObject s_MouseDownHit;
        static GameObject s_LastHit;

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
            s_MouseDownHit = null;
            s_LastHit = null;
        }

        /// <summary>
        /// The engine's mouse messages, each frame before Update: the collider under the pointer
        /// (a ray from the main camera, if one stands in a scene) gets OnMouseDown when the button goes down; the object
        /// pressed gets OnMouseUp when it is released, wherever the pointer is; Enter, Over (each
        /// frame) and Exit follow the pointer.
        /// </summary>
        internal static void SendMouseEvents()
        {
            GameObject current = null;
            Camera cam = Camera.FindMain();
            RaycastHit hit;
            if (cam != null && Physics.Cast(cam.ScreenPointToRay(s_MousePosition), 0f, out hit, float.PositiveInfinity, Physics.DefaultRaycastLayers))
            {
                current = hit.collider.gameObject;
            }
            if (s_ButtonDown)
            {
                if (current != null)
                {
                    s_MouseDownHit = current;
                    SendMouse(current, "OnMouseDown");
                }
            }
            else if (!s_Button && s_MouseDownHit != null)
            {
                GameObject pressed = s_MouseDownHit;
                s_MouseDownHit = null;
                SendMouse(pressed, "OnMouseUp");
            }
            if (current == s_LastHit)
            {
                if (current != null)
                {
                    SendMouse(current, "OnMouseOver");
                }
            }
            else
            {
                if (s_LastHit != null)
                {
                    SendMouse(s_LastHit, "OnMouseExit");
                }
                if (current != null)
                {
                    SendMouse(current, "OnMouseEnter");
                    SendMouse(current, "OnMouseOver");
                }
            }
            s_LastHit = current;
        }

        /// <summary>As the engine's SendMessage: every behaviour of an active object, enabled or not.</summary>
        static void SendMouse(GameObject go, string message)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
            {
                if (b.m_Awoken)
                {
                    Messages.Send(b, message);
                }
            }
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
                    case "click":
                        Click(e.path);
                        break;
                }
            }
        }

        /// <summary>
        /// A person taps a UI object: the first active object in the loaded scenes whose hierarchy
        /// path is, or ends with, the given path gets a pointer click through the event system.
        /// </summary>
        static void Click(string path)
        {
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (go.activeInHierarchy && EndsWithPath(go.transform, path.Split('/')))
                {
                    ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                    return;
                }
            }
            Debug.LogError("Input: no active object at " + path + " to click");
        }

        static bool EndsWithPath(Transform t, string[] names)
        {
            for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.name != names[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
