// Stand-in for the engine's rendering, animation and audio types (UnityEngine): plain; they keep
// the values the code sets and draw, animate or play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        /// <summary>
        /// Every name gives a new Shader carrying that name, a new object on each call; Unity
        /// returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_Ids.TryGetValue(name, out id))
            {
                id = s_Ids.Count + 1;
                s_Ids[name] = id;
            }
            return id;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public void SetFloat(int nameID, float value)
        {
            m_Floats[nameID] = value;
        }

        public float GetFloat(int nameID)
        {
            float v;
            return m_Floats.TryGetValue(nameID, out v) ? v : 0f;
        }

        /// <summary>
        /// Empty body: the texture is dropped, unlike Unity, where the material keeps it under that
        /// property name.
        /// </summary>
        public void SetTexture(string name, Texture value)
        {
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public enum SpriteMeshType
    {
        Tight = 1
    }

    public class Sprite : Object
    {
        public Rect rect;
        public Texture2D texture;

        /// <summary>
        /// Only texture and rect are kept; pivot, pixelsPerUnit, extrude, meshType and border are
        /// ignored, whereas Unity builds the sprite from them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Font : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        Material[] m_Materials;

        public Material material
        {
            // Returns slot 0 of the stored array as it is; Unity's getter gives this renderer its
            // own copy of the material.
            get { return materials[0]; }
            set { materials = new[] { value }; }
        }

        public Material[] materials
        {
            // Hands back the stored array itself, so writing an element changes the renderer;
            // Unity returns a copy of the array.
            get
            {
                if (m_Materials == null)
                {
                    // A particle renderer has two slots, as in the engine: its material and its trail material.
                    m_Materials = this is ParticleSystemRenderer
                        ? new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) }
                        : new[] { new Material(Shader.Find("Standard")) };
                }
                return m_Materials;
            }
            set { m_Materials = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public enum SpriteMaskInteraction
    {
        VisibleInsideMask = 1,
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = new Vector2(1f, 1f);
        public SpriteMaskInteraction maskInteraction;
    }

    public class SpriteMask : Renderer
    {
        public int frontSortingLayerID;
        public int backSortingLayerID;
    }

    /// <summary>Keeps its points; SetPosition outside the count is refused with the engine's error.</summary>
    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { System.Array.Resize(ref m_Positions, value); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public Color backgroundColor = Color.black;

        /// <summary>The active camera tagged MainCamera that stands in a scene; null if none (nothing is made).</summary>
        internal static Camera FindMain()
        {
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                Camera c = go.GetComponentNoCreate(typeof(Camera)) as Camera;
                // Checks the object's activeInHierarchy but not the camera's own enabled flag;
                // Unity's Camera.main takes only an enabled camera.
                if (c != null && go.activeInHierarchy && go.tag == "MainCamera")
                {
                    return c;
                }
            }
            return null;
        }

        public static Camera main
        {
            get
            {
                Camera found = FindMain();
                if (found != null)
                {
                    return found;
                }
                // A placeholder scene answers with a blank camera where its art would have one.
                SceneData active = Engine.ActiveSceneData;
                // Not engine behaviour: reading main here sets the MainCamera tag on that child as
                // a side effect.
                if (active != null && active.placeholder && active.roots.Count > 0)
                {
                    GameObject camera = active.roots[0].transform.Find("MainCamera").gameObject;
                    camera.tag = "MainCamera";
                    return camera.GetComponent<Camera>();
                }
                return null;
            }
        }

        float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        /// <summary>Screen pixels to world: x and y from the view size at depth z, the camera looking along its forward.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float half = HalfHeight(position.z);
            float unitsPerPixel = half * 2f / Screen.height;
            Vector3 local = new Vector3((position.x - Screen.width * 0.5f) * unitsPerPixel, (position.y - Screen.height * 0.5f) * unitsPerPixel, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = HalfHeight(local.z);
            float pixelsPerUnit = Screen.height / (half * 2f);
            return new Vector3(local.x * pixelsPerUnit + Screen.width * 0.5f, local.y * pixelsPerUnit + Screen.height * 0.5f, local.z);
        }

        /// <summary>From the near plane (0.3 in front) through the screen point: along the forward when orthographic, away from the camera otherwise.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(pos.x, pos.y, NearClip));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }

        /// <summary>Viewport (0..1 across the screen) to world, at depth z.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = WorldToScreenPoint(position);
            return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        }

        const float NearClip = 0.3f;
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class AudioListener : Behaviour
    {
    }

    public enum WrapMode
    {
        Once = 1,
        Loop = 2
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
    }

    /// <summary>Keeps its clips by name and records what plays.</summary>
    public class Animation : Behaviour
    {
        public WrapMode wrapMode;
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        public string playing;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                // An unknown name makes and stores a new state with a fresh clip of that name;
                // Unity returns null for a state it lacks.
                if (!m_States.TryGetValue(name, out s))
                {
                    s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
                    m_States[name] = s;
                }
                return s;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_States[newName] = new AnimationState { name = newName, clip = clip };
        }

        public bool Play(string animation)
        {
            // Always true and only records the name, even with no clip behind it; Unity returns
            // false when the animation cannot be played.
            playing = animation;
            return true;
        }
    }

    public enum ParticleSystemScalingMode
    {
        Local = 1,
    }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public bool isStopped = true;
        ParticleSystemScalingMode m_ScalingMode = ParticleSystemScalingMode.Local;

        /// <summary>A view of the system's main settings: setting through a copy sets the system.</summary>
        public struct MainModule
        {
            internal ParticleSystem m_System;

            public ParticleSystemScalingMode scalingMode
            {
                get { return m_System.m_ScalingMode; }
                set { m_System.m_ScalingMode = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule { m_System = this }; }
        }
    }

    public struct AnimatorStateInfo
    {
        /// <summary>No clips stand behind the states: zero.</summary>
        public float length
        {
            get { return 0f; }
        }
    }

    /// <summary>Records the state it plays; it has no clips, so a state lasts no time.</summary>
    public class Animator : Behaviour
    {
        /// <summary>Not engine API: the state last played, for a look at it.</summary>
        public string playing;

        public void Play(string stateName)
        {
            playing = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }
    }

    public static class GUI
    {
        /// <summary>Not engine API: the label of the button the scripted input presses this frame.</summary>
        public static string pressed;

        public static bool Button(Rect position, string text)
        {
            return pressed == text;
        }
    }
}
