// Stand-in for the engine's scene management (UnityEngine.SceneManagement): scenes in the build
// load as blank placeholders, the next frame, and sceneLoaded fires; a created scene may have its
// own physics.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
    }

    public enum LocalPhysicsMode
    {
        Physics3D = 2
    }

    public struct CreateSceneParameters
    {
        public LocalPhysicsMode localPhysicsMode;

        public CreateSceneParameters(LocalPhysicsMode physicsMode)
        {
            localPhysicsMode = physicsMode;
        }
    }

    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public string name
        {
            get { return m_Data != null ? m_Data.name : null; }
        }

        public GameObject[] GetRootGameObjects()
        {
            return m_Data.roots.ToArray();
        }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset()
        {
            sceneLoaded = null;
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            UnityAction<Scene, LoadSceneMode> cb = sceneLoaded;
            if (cb == null)
            {
                return;
            }
            foreach (UnityAction<Scene, LoadSceneMode> handler in cb.GetInvocationList())
            {
                try
                {
                    handler(scene, mode);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.RequestLoadScene(sceneName, mode);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.ActiveSceneData);
        }

        public static Scene CreateScene(string sceneName, CreateSceneParameters parameters)
        {
            SceneData data = Engine.CreateScene(sceneName);
            data.localPhysics = (parameters.localPhysicsMode & LocalPhysicsMode.Physics3D) != 0;
            return new Scene(data);
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            // Given a child object, this stub moves that object's whole root, whereas Unity
            // accepts only root objects for this call.
            Engine.MoveToScene(go.transform.root.gameObject, scene.m_Data);
        }
    }
}
