/*
 * Builds small object trees for single launcher UI components and drives them with engine steps,
 * scripted input or direct event calls. It then reads back clicks, positions, sorting orders,
 * animation states and material values. The Ui helper makes 100 by 100 RectTransform objects at a
 * world position, which the click and scroll tests rely on for hit areas and content.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The launcher's components for prefabs and test scenes, each on objects made the way the
    /// engine would hold them, and driven by what the engine would send.
    /// </summary>
    public class UiHelperTests
    {
        static GameObject Ui(string name, Transform parent, Vector3 position, params System.Type[] components)
        {
            // The RectTransform is added at creation, so the cast below holds.
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent);
            ((RectTransform)go.transform).sizeDelta = new Vector2(100, 100);
            // Set after parenting, so this is the world position.
            go.transform.position = position;
            foreach (System.Type t in components)
            {
                go.AddComponent(t);
            }
            return go;
        }

        [Fact]
        public void RaycastPassesAClickToTheNextGraphicBelow()
        {
            Engine.Reset();
            EventSystem.current = new GameObject("EventSystem").AddComponent<EventSystem>();
            Transform canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            GameObject under = Ui("Under", canvas, new Vector3(200, 200, 0), typeof(Image), typeof(Button));
            // Over is shifted 20 pixels right, so at (200, 200) the two 100 by 100 images overlap.
            GameObject over = Ui("Over", canvas, new Vector3(220, 200, 0), typeof(Image), typeof(Raycast));
            int clicks = 0;
            under.GetComponent<Button>().onClick.AddListener(() => clicks++);
            PointerEventData data = new PointerEventData(EventSystem.current) { position = new Vector2(200, 200) };
            // The current hit is Over itself, and the click must reach the graphic beneath it,
            // Under's Button.
            data.pointerCurrentRaycast = new RaycastResult { gameObject = over };
            over.GetComponent<Raycast>().OnPointerClick(data);
            Assert.Equal(1, clicks);
            // At (500, 500) neither image is hit, so nothing is passed on and the count stays 1.
            data.position = new Vector2(500, 500);
            over.GetComponent<Raycast>().OnPointerClick(data);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void UIPolygonHitsOnlyInsideItsColliderAndDrawsNothing()
        {
            Engine.Reset();
            Camera camera = new GameObject("Camera").AddComponent<Camera>();
            GameObject go = new GameObject("Polygon");
            UIPolygon polygon = go.AddComponent<UIPolygon>();
            // A square of side 2, centred on the object.
            go.GetComponent<PolygonCollider2D>().points = new[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, 1), new Vector2(1, -1) };
            // (360, 640) hits, an offset of 100 pixels is still inside and 200 is outside, so with
            // this camera one collider unit reaches between 100 and 200 pixels from that point.
            Assert.True(polygon.IsRaycastLocationValid(new Vector2(360, 640), camera));
            Assert.True(polygon.IsRaycastLocationValid(new Vector2(360 + 100, 640 - 100), camera));
            Assert.False(polygon.IsRaycastLocationValid(new Vector2(360 + 200, 640), camera));
            // The polygon only takes raycasts; its mesh has no vertices.
            Assert.Equal(0, polygon.BuildMesh().currentVertCount);
        }

        [Fact]
        public void TwoScrollKeepsTheSecondViewWithTheFirst()
        {
            Engine.Reset();
            Transform panel = new GameObject("Panel").transform;
            ScrollRect bg = Ui("ScrollViewBg", panel, Vector3.zero, typeof(ScrollRect)).GetComponent<ScrollRect>();
            ScrollRect ach = Ui("ScrollViewAch", panel, Vector3.zero, typeof(ScrollRect)).GetComponent<ScrollRect>();
            bg.content = (RectTransform)Ui("Content", bg.transform, Vector3.zero).transform;
            ach.content = (RectTransform)Ui("Content", ach.transform, Vector3.zero).transform;
            // Sync gets no reference to the views; they are its siblings, named ScrollViewBg and
            // ScrollViewAch.
            Ui("Sync", panel, Vector3.zero, typeof(TwoScroll));
            bg.content.position = new Vector3(0, -340, 0);
            // One step is enough for the second content to take the first's position.
            Engine.Step();
            Assert.Equal(new Vector3(0, -340, 0), ach.content.position);
        }

        [Fact]
        public void EffectTestSetsTheOrderOnEveryActiveRendererBelow()
        {
            Engine.Reset();
            GameObject effect = new GameObject("Effect");
            EffectTest test = effect.AddComponent<EffectTest>();
            test.order = 5;
            GameObject sparks = new GameObject("Sparks", typeof(ParticleSystem));
            GameObject mesh = new GameObject("Mesh", typeof(MeshRenderer));
            GameObject skin = new GameObject("Skin", typeof(SkinnedMeshRenderer));
            GameObject hidden = new GameObject("Hidden", typeof(ParticleSystem));
            foreach (GameObject child in new[] { sparks, mesh, skin, hidden })
            {
                child.transform.SetParent(effect.transform);
            }
            // Hidden is switched off after parenting, so it stays at order 0 while the other three
            // take 5.
            hidden.SetActive(false);
            Engine.Step();
            // The ParticleSystem object is checked through its Renderer.
            Assert.Equal(5, sparks.GetComponent<Renderer>().sortingOrder);
            Assert.Equal(5, mesh.GetComponent<MeshRenderer>().sortingOrder);
            Assert.Equal(5, skin.GetComponent<SkinnedMeshRenderer>().sortingOrder);
            Assert.Equal(0, hidden.GetComponent<Renderer>().sortingOrder);
        }

        [Fact]
        public void TestPlaysAnIdleOnceThenBackToTheLoopByTimer()
        {
            Engine.Reset();
            GameObject model = new GameObject("Model");
            Animation animation = model.AddComponent<Animation>();
            // Only idle2 is added as a clip, 1.5 seconds long, yet idle1 is expected from the
            // first step.
            animation.AddClip(new AnimationClip { length = 1.5f }, "idle2");
            model.AddComponent<Test>();
            Engine.Step();
            Assert.Equal("idle1", animation.playing);
            // A scripted GUI press of the idle2 button, seen on the next step.
            GUI.pressed = "idle2";
            Engine.Step();
            Assert.Equal("idle2", animation.playing);
            Assert.Equal(WrapMode.Once, animation.wrapMode);
            // idle2 is still playing after 70 more frames but is back to idle1 with Loop by 80, so
            // the return timer fires in between.
            Engine.RunFrames(70);
            Assert.Equal("idle2", animation.playing);
            Engine.RunFrames(10);
            Assert.Equal("idle1", animation.playing);
            Assert.Equal(WrapMode.Loop, animation.wrapMode);
        }

        [Fact]
        public void TheWheelSpinsUpWithTheUpArrowAndShowsItsMotion()
        {
            Engine.Reset();
            GameObject wheel = new GameObject("Wheel", typeof(Rigidbody));
            ExampleWheelController controller = wheel.AddComponent<ExampleWheelController>();
            controller.acceleration = 10;
            controller.motionVectorRenderer = new GameObject("Blur", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            // The up arrow goes down at frame 1 and is never released in the script.
            Input.Script(new Input.ScriptedEvent { frame = 1, kind = "keydown", key = KeyCode.UpArrow });
            Engine.RunFrames(50);
            float early = controller.motionVectorRenderer.material.GetFloat(Shader.PropertyToID("_MotionAmount"));
            // After 50 frames the motion value has risen to between 0.05 and 0.2, and after 250
            // frames it sits at 0.25.
            Assert.InRange(early, 0.05f, 0.2f);
            Engine.RunFrames(200);
            Assert.Equal(0.25f, controller.motionVectorRenderer.material.GetFloat(Shader.PropertyToID("_MotionAmount")));
            // Spinning up gives a negative x angular velocity, beyond -25 by then.
            Assert.True(wheel.GetComponent<Rigidbody>().angularVelocity.x < -25);
        }
    }
}
