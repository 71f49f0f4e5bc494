/*
 * Static helpers for Unity scenes and raw values. They add a component by type name from the
 * GameMain assembly, find a child by name recursively, destroy all children, and place a dark,
 * click-blocking backdrop behind a UI panel. They also convert between ints and big-endian bytes
 * and wrap random ranges. GetChildComponent relies on the recursive FindTransform, and
 * DestoryAllChildTransforms takes a snapshot of the children through GetAllChildTransforms before
 * destroying them.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System;
using UnityEngine.UI;
using UnityEngine;

namespace QualeZo
{
    public sealed class Util
    {
        public static Component AddComponent(GameObject obj, string component)
        {
            // GetType needs the namespace-qualified type name. An unknown name logs an error and
            // returns null.
            System.Reflection.Assembly assembly = System.Reflection.Assembly.Load("GameMain");
            if (assembly == null)
            {
                Log.Error($"no assembly: {component}");
                return null;
            }

            System.Type type = assembly.GetType(component);
            if (type != null)
            {
                return obj.AddComponent(type);
            }
            Log.Error($"no compent: {component}");
            return null;
        }

        public static T GetChildComponent<T>(Transform root, string name) where T :Component
        {
            // The root itself is checked first, then its descendants. Null is returned when no
            // transform has this name.
            Transform child = null;
            if (root.name == name)
            {
                child = root;
            }
            else
            {
                child = FindTransform(root, name);
            }

            if (child == null)
            {
                return null;
            }

            GameObject childObj = child.gameObject;
            if (childObj )
            {
                return childObj.GetComponent<T>();
            }
            return null;
        }

        public static Transform FindTransform(Transform root, string name)
        {
            // Find checks direct children first, and only then is each child's subtree searched in
            // turn. The first hit in that order is returned.
            Transform child = root.Find(name);
            if (null != child) return child;

            foreach (Transform c in root)
            {
                child = FindTransform(c, name);
                if (child) return child;
            }
            return null;
        }

        public static List<Transform> GetAllChildTransforms(Transform root)
        {
            List<Transform> lst = new List<Transform>();

            foreach (Transform c in root)
            {
                lst.Add(c);
            }
            return lst;
        }

        public static void DestoryAllChildTransforms(Transform root)
        {
            // The children are copied to a list first, because DestroyImmediate removes them at
            // once and would change root's child collection during the loop.
            List<Transform> lst = GetAllChildTransforms(root);

            foreach (Transform c in lst)
            {
                UnityEngine.Object.DestroyImmediate(c.gameObject);
            }
        }

        /// <summary>
        /// 给UGUI设置灰色遮罩
        /// </summary>
        /// <param name="panelGo"></param>
        /// <param name="alpha"></param>
        public static void SetShade(Transform panelGo,float alpha=0)
        {
            if (panelGo == null)
            {
                Debug.LogError("SetShade transform is null!!!!");
                return;
            }

            // An alpha of 0 selects the default of 80, which is about 31% opacity once divided by
            // 255. Any other value is read on the same 0–255 scale.
            float shadeAlpha = 80;
            if (alpha != 0)
            {
                shadeAlpha = alpha;
            }

            GameObject shade = new GameObject("BgInit", typeof(UnityEngine.UI.Image));
            Image shadeImage = shade.GetComponent<UnityEngine.UI.Image>();
            shadeImage.raycastTarget = true;
            shadeImage.color = new Color(0, 0, 0, shadeAlpha / 255);

            shade.transform.SetParent(panelGo);

            shade.transform.SetAsFirstSibling();

            RectTransform shadeRTF = shade.GetComponent<RectTransform>();

            // Stretched anchors with zero offsets size the shade to the panel. The tenfold scale
            // then enlarges it about the centre pivot, well past the panel's edges.
            shadeRTF.anchorMax = new Vector2(1, 1);
            shadeRTF.anchorMin = new Vector2(0, 0);
            shadeRTF.pivot = new Vector2(0.5f, 0.5f);
            shadeRTF.offsetMin = Vector2.zero;
            shadeRTF.offsetMax = Vector2.zero;
            shadeRTF.anchoredPosition3D = Vector3.zero;

            shade.transform.localScale = Vector3.one * 10;
        }

        /// <summary>
        /// The most significant byte goes first, so 258 becomes {0, 0, 1, 2}.
        /// </summary>
        static public byte[] IntToByte(int num)
        {
            byte[] result = new byte[4];
            result[0] = (byte)((num >> 24) & 0xFF);
            result[1] = (byte)((num >> 16) & 0xFF);
            result[2] = (byte)((num >> 8) & 0xFF);
            result[3] = (byte)(num & 0xFF);
            return result;
        }

        /// <summary>
        /// This inverts IntToByte. Only the first four bytes are read, and a shorter array throws.
        /// </summary>
        static public int Byte2Int(byte[] bytes)
        {
            return (bytes[0] & 0xff) << 24
                 | (bytes[1] & 0xff) << 16
                 | (bytes[2] & 0xff) << 8
                 | (bytes[3] & 0xff);
        }

        /// <summary>
        /// Unity's integer Range excludes max, so (0, 3) yields 0, 1 or 2.
        /// </summary>
        public static int RandomRange(int min, int max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        /// <summary>
        /// The float overload can return both min and max.
        /// </summary>
        public static float RandomRange(float min, float max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        /// <summary>
        /// The example delegate is never called. It only lets the compiler infer T, such as an
        /// anonymous type, and a mismatched object throws InvalidCastException.
        /// </summary>
        public static T CastByExample<T>(object obj, Func<T> example)
        {
            return (T)obj;
        }
    }
}
