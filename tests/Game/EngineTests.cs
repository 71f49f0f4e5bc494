using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace GameTests
{
    /// <summary>The engine stand-in where the Table computes with it: casts, local physics scenes, mouse messages.</summary>
    public class EngineTests
    {
        static GameObject Sphere(string name, Vector3 position, int layer)
        {
            GameObject go = new GameObject(name);
            go.transform.position = position;
            go.layer = layer;
            go.AddComponent<SphereCollider>().radius = 0.5f;
            return go;
        }

        [Fact]
        public void CastsHitTheNearestColliderInTheLayerMask()
        {
            Engine.Reset();
            Sphere("near", new Vector3(3f, 0f, 0f), 8);
            Sphere("far", new Vector3(9f, 0f, 0f), 0);
            GameObject box = new GameObject("box");
            box.transform.position = new Vector3(6f, 0f, 0f);
            box.transform.localScale = new Vector3(2f, 2f, 2f);
            box.AddComponent<BoxCollider>();
            Ray ray = new Ray(Vector3.zero, Vector3.right);

            RaycastHit hit;
            Assert.True(Physics.Raycast(ray, out hit));
            Assert.Equal("near", hit.transform.name);
            Assert.Equal(2.5f, hit.distance, 3);

            Assert.True(Physics.SphereCast(ray, 0.5f, out hit, 20f, ~(1 << 8)));
            Assert.Equal("box", hit.transform.name);
            Assert.Equal(4.5f, hit.distance, 3);
            Assert.Equal(new Vector3(-1f, 0f, 0f), hit.normal);

            box.GetComponent<BoxCollider>().enabled = false;
            Assert.True(Physics.SphereCast(ray, 0.5f, out hit, 20f, ~(1 << 8)));
            Assert.Equal("far", hit.transform.name);
            Assert.Equal(8f, hit.distance, 3);
            Assert.False(Physics.SphereCast(ray, 0.5f, out hit, 7f, ~(1 << 8)));
        }

        [Fact]
        public void CastsPassOverTheColliderTheyStartIn()
        {
            Engine.Reset();
            Sphere("white", Vector3.zero, 0);
            Sphere("object", new Vector3(0f, 4f, 0f), 0);
            RaycastHit hit;
            Assert.True(Physics.SphereCast(new Ray(Vector3.zero, Vector3.up), 0.5f, out hit, 20f, -1));
            Assert.Equal("object", hit.transform.name);
            Assert.Equal(3f, hit.distance, 3);
        }

        [Fact]
        public void ALocalPhysicsSceneStepsOnlyItsOwnBodies()
        {
            Engine.Reset();
            Rigidbody main = new GameObject("main").AddComponent<Rigidbody>();
            main.velocity = Vector3.right;
            Scene scene = SceneManager.CreateScene("PhysicsTestScene", new CreateSceneParameters(LocalPhysicsMode.Physics3D));
            Rigidbody local = new GameObject("local").AddComponent<Rigidbody>();
            SceneManager.MoveGameObjectToScene(local.gameObject, scene);
            local.velocity = Vector3.right;

            Engine.Step();
            Assert.Equal(0.02f, main.transform.position.x, 4);
            Assert.Equal(0f, local.transform.position.x);

            PhysicsScene physics = scene.GetPhysicsScene();
            physics.Simulate(0.1f);
            Assert.Equal(0.02f, main.transform.position.x, 4);
            Assert.Equal(0.1f, local.transform.position.x, 4);
        }

        class MouseRecorder : MonoBehaviour
        {
            public readonly List<string> got = new List<string>();

            void OnMouseDown() { got.Add("down"); }
            void OnMouseUp() { got.Add("up"); }
            void OnMouseEnter() { got.Add("enter"); }
            void OnMouseExit() { got.Add("exit"); }
            void OnMouseOver() { got.Add("over"); }
        }

        [Fact]
        public void MouseMessagesReachTheColliderUnderTheScriptedPointer()
        {
            Engine.Reset();
            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0f, 0f, -10f);
            MouseRecorder ball = Sphere("ball", Vector3.zero, 0).AddComponent<MouseRecorder>();
            MouseRecorder other = Sphere("other", new Vector3(3f, 0f, 0f), 0).AddComponent<MouseRecorder>();
            Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f);
            Vector3 aside = new Vector3(0f, 0f);
            Input.Script(new Input.ScriptedEvent { frame = 2, kind = "down", position = centre });
            Input.Script(new Input.ScriptedEvent { frame = 3, kind = "move", position = aside });
            Input.Script(new Input.ScriptedEvent { frame = 4, kind = "up", position = aside });

            Engine.RunFrames(5);
            // Released away from the ball: the ball still gets its OnMouseUp, as pressed.
            Assert.Equal(new[] { "down", "enter", "over", "exit", "up" }, ball.got);
            Assert.Empty(other.got);
        }
    }
}
