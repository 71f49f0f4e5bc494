/*
 * Static helpers for the billiards game. They hold table and pocket geometry constants and copy
 * values field by field between Vec3/Vec4 and Unity vectors and quaternions. They also lay out the
 * random eight-ball rack, run post-instantiate setup by reflection, look up objects by name,
 * return fixed pocket-side positions and ball colours, and read ball numbers and ids. Each
 * play*Effect method builds its sound table once and passes it to PlayTableEffect, which maps a
 * strength to a tier; GetSoundPath then picks a random variant within it. SetBallPos and
 * SetReplayBallPos write snapshots of GameManager.Instance.balls into GameManager lists, depending
 * on the current mode flags.
 */
using Google.Protobuf;
using GameMain;
using QualeZo;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameUtils {

    /** 进洞检测层 */
    public static int PotsLayerIndex = 9;
    /** 球桌内X轴最大值 */
    public static float tableTopX = 2.437f;
    /** 球桌内X轴最小值 */
    public static float tableBottomX = -2.462f;
    /** 球桌内X轴中间值 */
    public static float tabledMidX = -0.01f;
    /** 球桌内X轴最大值 */
    public static float tableLeftY = -5.17f;
    /** 球桌内X轴最小值 */
    public static float tableRightY = 5.202f;
    /** 球桌内X轴分割线 */
    public static float tableDividinglineY = -2.677f;
    /// <summary>
    /// Z of a ball resting on the cloth. The isBallInTable overloads accept z within 0.001 of this
    /// value, and the spawn and white-ball positions use it too.
    /// </summary>
    public static float ballPosZ = -0.24f;
    /// <summary>
    /// Margin added on every side of the table bounds in isBallInTable2.
    /// </summary>
    public static float EightModeScale = 0.33f;

    /// <summary>
    /// Uses the same X and Y as tabledMidX and tableDividinglineY.
    /// </summary>
    public static Vector3 WhiteBallInitPosEight = new Vector3(-0.01f, -2.677f, -0.24f);
    /// <summary>
    /// Origin from which initBallsPos offsets every rack position.
    /// </summary>
    public static Vector3 EightSpawnPos = new Vector3(-0.01f, 2.349f, -0.24f);

    /// <summary>
    /// CheckPotsArrPos, PotsArrPos and PotsArrScale share one index order of six entries. Entries 3
    /// and 5 have the smaller 0.51 scale.
    /// </summary>
    public static Vector3[] CheckPotsArrPos = new Vector3[] { new Vector3(-4.302f, 1.658f, 0), new Vector3(-4.294f, -2.972f, 0), new Vector3(5.407f, 1.64f, 0), new Vector3(0.588f, 1.897f, 0), new Vector3(5.423f, -2.989f, 0), new Vector3(0.588f, -3.222f, 0) };

    public static Vector3[] PotsArrPos = new Vector3[] { new Vector3(-4.579f, 1.962f, 0.2f), new Vector3(-4.560f, -3.269f, 0.2f), new Vector3(5.739f, 1.969f, 0.2f), new Vector3(0.582f, 2.074f, 0.2f), new Vector3(5.748f, -3.283f, 0.2f), new Vector3(0.575f, -3.376f, 0.2f) };
    public static float[] PotsArrScale = new float[] { 0.63f, 0.63f, 0.63f, 0.51f, 0.63f, 0.51f };

    /**阴影比例*/
    public static float ShadowScale = 1.5f;
    /**阴影Z轴高度*/
    public static float ShadowPosZ = -0.075f;
    /** 周期灯泡的亮度 */
    public static float LightCycleScale = 1.0f;

    /// <summary>
    /// Built lazily on first use. Each outer list holds strength tiers in order, and each inner
    /// list holds interchangeable variants for that tier.
    /// </summary>
    private static List<List<SoundID>> potedEffects;
    private static List<List<SoundID>> collisionEffects;
    private static List<List<SoundID>> bumperEffects;
    private static List<List<SoundID>> cueEffects;

    /// <summary>
    /// Copies X, Y and Z into a new Unity Vector3; getVec3 performs the reverse copy.
    /// </summary>
    public static Vector3 getVector3(Vec3 v) {
        Vector3 vec3 = new Vector3();
        vec3.x = v.X;
        vec3.y = v.Y;
        vec3.z = v.Z;
        return vec3;
    }

    public static Vec3 getVec3(Vector3 v) {
        Vec3 vec3 = new Vec3();
        vec3.X = v.x;
        vec3.Y = v.y;
        vec3.Z = v.z;
        return vec3;
    }

    /// <summary>
    /// Copies x, y, z and w.
    /// </summary>
    public static UnityEngine.Quaternion getVector4(Vec4 v) {
        UnityEngine.Quaternion vec4 = new UnityEngine.Quaternion();
        vec4.x = v.X;
        vec4.y = v.Y;
        vec4.z = v.Z;
        vec4.w = v.W;
        return vec4;
    }

    /// <summary>
    /// Reverse of getVector4: copies a Unity quaternion's four components into a Vec4.
    /// </summary>
    public static Vec4 getVec4(Quaternion v) {
        Vec4 vec4 = new Vec4();
        vec4.X = v.x;
        vec4.Y = v.y;
        vec4.Z = v.z;
        vec4.W = v.w;
        return vec4;
    }

    public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis) {
        // Project A and B onto the plane orthogonal target axis  
        dirA = dirA - Vector3.Project(dirA, axis);
        // Example: dirA (1,0,0), dirB (0,1,0), axis (0,0,1) gives a cross product of (0,0,1) and a
        // positive dot, so the result is +90. Swapping A and B gives -90.
        dirB = dirB - Vector3.Project(dirB, axis);

        // Find (positive) angle between A and B  
        float angle = Vector3.Angle(dirA, dirB);

        // Return angle multiplied with 1 or -1 
        return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
    }

    static void PlayTableEffect(List<List<SoundID>> sounds, float curValue, float maxValue) {
        // Returning early on empty tables or a zero maximum avoids dividing by zero below.
        if (sounds.Count == 0 || maxValue == 0) {
            return;
        }
        // With a maximum of 20 and 3 tiers, step is about 6.67. A value of 5 picks tier 0, 10
        // picks tier 1, and 25 (at or above the maximum) falls through to the last tier. Negative
        // values pick tier 0.
        float step = maxValue / sounds.Count;
        int index = 0;
        for (int i = 0; i < sounds.Count; i++) {
            index = i;
            if (curValue < (i + 1) * step) {
                break;
            }
        }

        GameMain.AudioManager.PlayEffect(GetSoundPath(sounds[index]), null, 1f);
    }



    static SoundID GetSoundPath(List<SoundID> sounds) {
        // The int overload of Random.Range excludes its upper bound, so each variant in the group
        // is equally likely.
        int index = UnityEngine.Random.Range(0, sounds.Count);
        return sounds[index];
    }
    /**小声进洞声*/
    public static void playPotedEffect(float curValue, float maxValue = 20) {

        if (potedEffects == null) {
            potedEffects = new List<List<SoundID>>();
            List<SoundID> soundGroup = new List<SoundID>() { SoundID.pocket3, SoundID.pocket4, SoundID.pocket5 };
            potedEffects.Add(soundGroup);
            soundGroup = new List<SoundID>() { SoundID.pocket6, SoundID.pocket7, SoundID.pocket8 };
            potedEffects.Add(soundGroup);
            soundGroup = new List<SoundID>() { SoundID.pocket, SoundID.pocket1, SoundID.pocket2 };
            potedEffects.Add(soundGroup);
        }
        PlayTableEffect(potedEffects, curValue, maxValue);
    }

    /**打击球台声*/
    public static void playCollisionEffect(float curValue, float maxValue = 20) {
        if (collisionEffects == null) {
            collisionEffects = new List<List<SoundID>>();
            List<SoundID> soundGroup = new List<SoundID>() { SoundID.collision, SoundID.collision1, SoundID.collision2 };
            collisionEffects.Add(soundGroup);
            soundGroup = new List<SoundID>() { SoundID.collision3, SoundID.collision4, SoundID.collision5 };
            collisionEffects.Add(soundGroup);
            soundGroup = new List<SoundID>() { SoundID.wallcollision, SoundID.wallcollision1, SoundID.wallcollision2 };
            collisionEffects.Add(soundGroup);
        }
        PlayTableEffect(collisionEffects, curValue, maxValue);
    }
    /**球与球碰撞声 */
    public static void playBumperEffect(float curValue, float maxValue = 20) {
        if (bumperEffects == null) {
            bumperEffects = new List<List<SoundID>>();
            List<SoundID> soundGroup = new List<SoundID>() { SoundID.ballbumper, SoundID.ballbumper1, SoundID.ballbumper2 };
            bumperEffects.Add(soundGroup);
            soundGroup = new List<SoundID>() { SoundID.ballbumper3, SoundID.ballbumper4, SoundID.ballbumper5 };
            bumperEffects.Add(soundGroup);
            soundGroup = new List<SoundID>() { SoundID.ballbumper6, SoundID.ballbumper7, SoundID.ballbumper8 };
            bumperEffects.Add(soundGroup);
        }
        PlayTableEffect(bumperEffects, curValue, maxValue);
    }
    /**球杆接触白球声 */
    public static void playCueEffect(float curValue, float maxValue = 15.2f) {

        if (cueEffects == null) {
            cueEffects = new List<List<SoundID>>();
            List<SoundID> soundGroup = new List<SoundID>() { SoundID.rod3, SoundID.rod4, SoundID.rod5 };
            cueEffects.Add(soundGroup);
            soundGroup = new List<SoundID>() { SoundID.rod6, SoundID.rod7, SoundID.rod8 };
            cueEffects.Add(soundGroup);
            soundGroup = new List<SoundID>() { SoundID.rod, SoundID.rod1, SoundID.rod2 };
            cueEffects.Add(soundGroup);

        }
        PlayTableEffect(cueEffects, curValue, maxValue);
    }

    /// <summary>
    /// Precondition: ballPrefab needs a SphereCollider and a Rigidbody. Its transform position is
    /// moved to EightSpawnPos and left there, and every offset below is measured from it. Returns
    /// fifteen positions indexed by ball number minus one.
    /// </summary>
    public static Vector3[] initBallsPos(GameObject ballPrefab) {
        float radius = ballPrefab.GetComponent<UnityEngine.SphereCollider>().radius;
        int ballStartIndex = 1;
        ballPrefab.transform.position = EightSpawnPos;
        bool direction = false;
        // Random.Range(0, 10) gives 0 to 9, so direction is true for 6 to 9, four times in ten.
        if (UnityEngine.Random.Range(0, 10) > 5) {
            direction = true;
        }
        else {
            direction = false;
        }
        // Row of the apex-relative triangle that holds the 8 ball; with zero X offset it sits in
        // the middle of the three-ball row.
        int topBallDepth = 2;
        // Paired lists of rack slots, where posIndex supplies the row (0 to 4) and posIndexDepth
        // the slot within it. The First pair and the Second pair each hold 7 slots. Together with
        // the 8 ball's slot they cover all 15 positions of a five-row triangle.
        List<int> listBallIndexFirst = new List<int>() { 0, 1, 2, 3, 3, 4, 4 };
        List<int> listBallIndexFirstDepth = new List<int>() { 0, 1, 0, 3, 1, 3, 0 };
        List<int> listBallIndexSecond = new List<int>() { 1, 2, 3, 3, 4, 4, 4 };
        List<int> listBallIndexSecondDepth = new List<int>() { 0, 2, 0, 2, 4, 2, 1 };
        Vector3[] ballPosArr = new Vector3[15];
        List<int> posIndex = null;
        List<int> posIndexDepth = null;
        float randomX = 0;
        float randomY = 0;
        // Fifteen iterations in total (1+2+3+4+5), and ballStartIndex runs from 1 to 15. Each
        // iteration gives one ball a slot.
        for (int i = 0; i < 5; i++) {
            for (int k = 0; k < i + 1; k++) {
                Vector3 pos = ballPrefab.transform.position;
                if (ballStartIndex == 8) {
                    // Each coordinate gets a ±0.0001 jitter.
                    randomX = UnityEngine.Random.Range(0, 10) > 5 ? 0.0001f : -0.0001f;
                    randomY = UnityEngine.Random.Range(0, 10) > 5 ? 0.0001f : -0.0001f;
                    pos.y = pos.y + topBallDepth * (radius * (ballPrefab.transform.localScale.y * 2 * 0.8675f) * 1) + randomY;
                    pos.x = pos.x + randomX;
                } else {
                    // Balls 1 to 7 draw from one slot set and balls 9 to 15 from the other;
                    // direction decides which set goes to which group. Every draw removes the
                    // chosen slot, so each group of seven uses up its list exactly.
                    if (ballStartIndex < 8) {
                        if (direction) {
                            posIndexDepth = listBallIndexFirstDepth;
                            posIndex = listBallIndexFirst;
                        }
                        else {
                            posIndexDepth = listBallIndexSecondDepth;
                            posIndex = listBallIndexSecond;
                        }
                    }
                    else if (ballStartIndex > 8) {
                        if (direction) {
                            posIndexDepth = listBallIndexSecondDepth;
                            posIndex = listBallIndexSecond;
                        }
                        else {
                            posIndexDepth = listBallIndexFirstDepth;
                            posIndex = listBallIndexFirst;
                        }
                    }
                    int radomIndex = UnityEngine.Random.Range(0, posIndex.Count);
                    // X offset is row × radius × scale minus slot × diameter, which centres each
                    // row. For example, with radius × scale = 0.1, row 3 and slot 1 give 0.3 − 0.2
                    // = +0.1, and the Y offset is 3 × 0.2 × 0.8675 = 0.5205.
                    float tempX = ballPrefab.GetComponent<Rigidbody>().transform.position.x + posIndex[radomIndex] * (radius * ballPrefab.transform.localScale.y);
                    randomX = UnityEngine.Random.Range(0, 10) > 5 ? 0.0001f : -0.0001f;
                    randomY = UnityEngine.Random.Range(0, 10) > 5 ? 0.0001f : -0.0001f;
                    // (0.8675f 为粘贴系数，因模型不规则导致球并非完整密贴，实际可微调至 0.8675 进行测试
                    pos.y = pos.y + posIndex[radomIndex] * (radius * (ballPrefab.transform.localScale.y * 2 * 0.8675f) * 1) + randomY;
                    pos.x = tempX - posIndexDepth[radomIndex] * (radius * (ballPrefab.transform.localScale.y * 2) * 1) + randomX;
                    posIndexDepth.RemoveAt(radomIndex);
                    posIndex.RemoveAt(radomIndex);
                }
                ballPosArr[ballStartIndex - 1] = pos;
                ballStartIndex++;
            }
        }
        return ballPosArr;
    }

    public static T Instantiate<T>(T original) where T : UnityEngine.Object {
        // The marker is stripped from the clone's name here, and from the original's name below.
        string delTag = "_@tmp";//实体名中包含此关键字时,会自动删除关键字
        T newObj = UnityEngine.Object.Instantiate(original);
        newObj.name = newObj.name.Replace(delTag, "");

        GameObject go = original as GameObject;
        if (go != null) {

            // The original GameObject is renamed to its cleaned name. For example, "Table (Clone)"
            // becomes "Table", and the helper type looked up is TableInit.
            string goName = go.name.Replace(" ", "").Replace("(Clone)", "").Replace(delTag, "");
            string behaviorName = goName + "Init";

            go.name = goName;
            // Type.GetType with this plain name only resolves a type without a namespace in the
            // calling assembly or the core library. A type found there needs a parameterless
            // constructor and a public Init method taking the clone as its single argument.
            Type type = Type.GetType(behaviorName);
            if (type != null) {
                object instance = Activator.CreateInstance(type);
                if (instance != null) {
                    MethodInfo mi = type.GetMethod("Init");
                    if (mi != null) {
                        object[] initArgs = new object[1];
                        initArgs[0] = newObj;
                        mi.Invoke(instance, initArgs);
                    }
                }
            }
        }
        return newObj;
    }

    /// <summary>
    /// searchName keeps only what follows the first '/'; for example, "Root/Child" becomes "Child".
    /// The object's own name is compared against the full name, with and without "(Clone)", before
    /// its hierarchy is searched with searchName. Returns null when nothing matches.
    /// </summary>
    public static GameObject getObject(GameObject obj, String name) {
        string searchName = name;
        if (name.Contains("/")) {
            searchName = name.Substring(name.IndexOf("/") + 1);
        }

        if (obj.transform.name == name) {
            return obj;
        }
        else if (obj.transform.name.Replace("(Clone)", "") == name) {
            return obj;
        }
        else {
            Transform trans = QualeZo.Util.FindTransform(obj.transform, searchName);
            if (trans) {
                return trans.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Scans root objects in order and returns the first root named exactly name, or else the first
    /// hit inside that root from Util.FindTransform. Returns null when none matches.
    /// </summary>
    public static GameObject getObject(Scene scene, String name) {
        string searchName = name;
        if (name.Contains("/")) {
            searchName = name.Substring(name.IndexOf("/") + 1);
        }
        GameObject[] rootObjects = scene.GetRootGameObjects();
        for (int i = 0; i < rootObjects.Length; i++) {
            if (rootObjects[i].transform.name == name) {
                return rootObjects[i];
            }
            else {
                Transform trans = QualeZo.Util.FindTransform(rootObjects[i].transform, searchName);
                if (trans) {
                    return trans.gameObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a fixed point for pot indices 1 to 6. A count of 0 picks the first point, and any
    /// other count the second. For example, pot 1 with count 0 gives (-5.181, 1.392, ballPosZ). Any
    /// other index gives (0, 0, ballPosZ).
    /// </summary>
    public static Vector3 getPotAge(int potIndex, int count) {
        Vector3 vPos = new Vector3();
        vPos.z = ballPosZ;
        bool isOrigin = (count == 0);
        if (potIndex == 1) {
            if (isOrigin)
            {
                vPos.x = -(5+181f/1000);
                vPos.y = (1+392f/1000f);
            }
            else
            {
                vPos.x = -(4 + 707f/1000);
                vPos.y = 1 +819f / 1000;
            }
        } else if (potIndex == 2) {
            if (isOrigin)
            {
                vPos.x = -(0 + 432f / 1000);
                vPos.y =  1 + 810f / 1000;
            }
            else
            {
                vPos.x = 0 + 493f / 1000;
                vPos.y = 1 + 810f / 1000;
            }
        } else if (potIndex == 3) {
            if (isOrigin)
            {
                vPos.x = 4 + 741f / 1000;
                vPos.y =  1 + 810f / 1000;
            }else
            {
                vPos.x = 5 + 208f / 1000;
                vPos.y = 1 + 390f / 1000;
            }
        } else if (potIndex == 4) {
            if (isOrigin)
            {
                vPos.x = 4 + 688f / 1000;
                vPos.y = -3 - 100f / 1000;
            }else
            {
                vPos.x = 5 + 210f / 1000;
                vPos.y = -2 - 654f / 1000;
            }
        } else if (potIndex == 5) {
            if (isOrigin)
            {
                vPos.x = -509f / 1000;
                vPos.y = -3 - 78f / 1000;
            }else
            {
                vPos.x = 0 + 466f / 1000;
                vPos.y = -3 - 78f / 1000;
            }
        } else if (potIndex == 6) {
            if (isOrigin)
            {
                vPos.x = -(5 + 174f / 1000);
                vPos.y = -(2+643f/1000);

            }else
            {
                vPos.x = -(4 + 677f / 1000);
                // 092f is the float 92, so Y is -3.092.
                vPos.y = -(3 + 092f / 1000);
            }
        }
        return vPos;
    }

    /// <summary>
    /// Components are in the 0–255 range. Ball n and n+8 share a colour for 1 to 7 and 9 to 15,
    /// ball 8 is black, and every other number, including 0, is white.
    /// </summary>
    public static Vector3 GetColor(int ballNumber)
    {
        switch (ballNumber)
        {
            case 1:
                return new Vector3 { x = 247, y = 207, z = 66 };
            case 9:
                return new Vector3 { x = 247, y = 207, z = 66 };
            case 2:
                return new Vector3 { x = 31, y = 103, z = 237 };
            case 10:
                return new Vector3 { x = 31, y = 103, z = 237 };
            case 3:
                return new Vector3 { x = 239, y = 24, z = 41 };
            case 11:
                return new Vector3 { x = 239, y = 24, z = 41 };
            case 4:
                return new Vector3 { x = 80, y = 37, z = 138 };
            case 12:
                return new Vector3 { x = 80, y = 37, z = 138 };
            case 5:
                return new Vector3 { x = 242, y = 119, z = 41 };
            case 13:
                return new Vector3 { x = 242, y = 119, z = 41 };
            case 6:
                return new Vector3 { x = 28, y = 157, z = 37 };
            case 14:
                return new Vector3 { x = 28, y = 157, z = 37 };
            case 7:
                return new Vector3 { x = 100, y = 45, z = 30 };
            case 15:
                return new Vector3 { x = 100, y = 45, z = 30 };
            case 8:
                return new Vector3 { x = 0, y = 0, z = 0 };
            default:
                return new Vector3 { x = 255, y = 255, z = 255 };
        }
    }

    public static bool Approximately(float num, float standard) {
        bool isApproximate = false;
        // The ±0.001 band is inclusive: with a standard of 1, both 0.999 and 1.001 count as
        // approximate.
        if (num >= standard - 0.001f && num <= standard + 0.001f) {
            isApproximate = true;
        }
        return isApproximate;
    }

    public static Vector3 getAiAimPos() {
        // v runs from 0 to 99, so each of the five 20-wide bands below is chosen with equal
        // chance.
        int v = UnityEngine.Random.Range(0, 100);
        if (v < 20) {
            return new Vector3 { x = -5.2f, y = -1.48f, z = GameUtils.ballPosZ };
        }
        if (v < 40) {
            return new Vector3 { x = -3.39f, y = 1.67f, z = GameUtils.ballPosZ };
        }
        if (v < 60) {
            return new Vector3 { x = 2.56f, y = 1.61f, z = GameUtils.ballPosZ };
        }
        if (v < 80) {
            return new Vector3 { x = 3.35f, y = -3.11f, z = GameUtils.ballPosZ };
        }
        if (v < 100) {
            return new Vector3 { x = -2.16f, y = -3.08f, z = GameUtils.ballPosZ };
        }
        return new Vector3 { x = 5.16f, y = -1.65f, z = GameUtils.ballPosZ };
    }

    public static bool isBallInTable(GameObject ball)
    {
        if (ball == null) {
            return false;
        }
        // The bounds are exclusive, so z must lie strictly between about -0.241 and -0.239; a ball
        // lifted off or sunk below the cloth counts as off the table.
        if (ball.transform.position.z > GameUtils.ballPosZ - 0.001f && ball.transform.position.z < GameUtils.ballPosZ + 0.001f)
        {
            return true;
        }
        return false;
    }

    public static bool isBallInTable(Vector3 position)
    {
        if (position.z > GameUtils.ballPosZ - 0.001f && position.z < GameUtils.ballPosZ + 0.001f)
        {
            return true;
        }
        return false;
    }

    public static bool isBallInTable2(GameObject ball) {
        if (ball == null) {
            return false;
        }
        // With the margin, the accepted X range is -2.792 to 2.767 and the Y range -5.5 to 5.532.
        // A position exactly on a bound still counts as on the table.
        if (ball.transform.position.x < tableBottomX - EightModeScale || ball.transform.position.x > tableTopX + EightModeScale
            || ball.transform.position.y > tableRightY + EightModeScale || ball.transform.position.y < tableLeftY - EightModeScale) {
            return false;
        }
        return true;
    }

    /**获取球号*/
    public static int BallTagNum(GameObject ball) {
        int ballNumber = -1;
        if (ball != null) {
            ballNumber = BallTagNum(ball.transform);
        }
        return ballNumber;
    }
    public static int BallTagNum(Transform ball) {
        int ballNumber = -1;
        if (ball != null) {
            try {
                // Tag "WhiteBall" maps to 0. Any other ball needs a name of "Ball" plus digits
                // ("Ball12" gives 12); if parsing fails, the name is logged and -1 is returned.
                if (ball.tag.Equals("WhiteBall")) {
                    ballNumber = 0;
                } else {
                    ballNumber = int.Parse(ball.transform.name.Replace("Ball", ""));
                }
            }
            catch (System.Exception) {
                Log.Error("ball error  LockZPosition  {0}", ball.transform.name);
                ballNumber = -1;
            }
        }
        return ballNumber;
    }

    /**获取球ID*/
    public static int BallID(GameObject ball) {
        return BallID(ball.transform);
    }
    public static int BallID(Transform ball) {
        // Without a LockZPosition component the id stays -1.
        LockZPosition lockZPosition = ball.GetComponent<LockZPosition>();
        int ballId = -1;
        if (lockZPosition != null) {
            try {
                ballId = lockZPosition.ballId;
            }
            catch (System.Exception) {
                Log.Error("ball error  LockZPosition  {0}", ball.transform.name);
                ballId = -1;
            }
        }
        return ballId;
    }

    /**设置球位置*/
    public static void SetBallPos() {
        // In Eight mode a snapshot is taken only under the pve, pveAI or pveBonus flags, while
        // Infinite mode always takes one. Each snapshot replaces the previous list, and other
        // modes leave ballsState unchanged.
        if (GameManager.Instance.GameMode == GameModeType.Eight) {
            if (GameManager.Instance.pveMode || GameManager.Instance.pveAIMode || GameManager.Instance.pveBonusMode) {
                GameManager.Instance.ballsState = new List<ballState>();
                for (int i = 0; i < GameManager.Instance.balls.Length; i++) {
                    ballState ballstate = new ballState();
                    ballstate.state = GameManager.Instance.balls[i].activeSelf;
                    ballstate.positon = GameManager.Instance.balls[i].transform.position;
                    ballstate.ballId = BallTagNum(GameManager.Instance.balls[i]);
                    GameManager.Instance.ballsState.Add(ballstate);
                }
            }
        }else if (GameManager.Instance.GameMode == GameModeType.Infinite) {
            GameManager.Instance.ballsState = new List<ballState>();
            for (int i = 0; i < GameManager.Instance.balls.Length; i++) {
                ballState ballstate = new ballState();
                ballstate.state = GameManager.Instance.balls[i].activeSelf;
                ballstate.positon = GameManager.Instance.balls[i].transform.position;
                ballstate.ballId = BallTagNum(GameManager.Instance.balls[i]);
                GameManager.Instance.ballsState.Add(ballstate);
            }
        }
    }

    /**设置回放球位置*/
    public static void SetReplayBallPos() {
        if (GameManager.Instance.pveMode || GameManager.Instance.pveAIMode || GameManager.Instance.TeachMode || GameManager.Instance.InfiniteMode || GameManager.Instance.pveBonusMode) {
            GameManager.Instance.BallStatuses = new List<ball_status>();
            for (int i = 0; i < GameManager.Instance.balls.Length; i++) {
                ball_status ballstate = new ball_status();
                Vec3 pos = new Vec3();
                pos.X = GameManager.Instance.balls[i].transform.position.x;
                pos.Y = GameManager.Instance.balls[i].transform.position.y;
                pos.Z = GameManager.Instance.balls[i].transform.position.z;
                ballstate.Pos = pos;
                ballstate.Active = GameManager.Instance.balls[i].activeSelf;
                // A ball whose z is above -0.23 (more than 0.01 off the -0.24 rest height) is
                // recorded as inactive even if its GameObject is active.
                if (pos.Z > -0.23f)
                {
                    ballstate.Active = false;
                }
                string name = GameManager.Instance.balls[i].name;
                // Goes by name rather than tag. The white ball is always recorded as active with
                // id 0.
                if (name == "WhiteBall")
                {
                    ballstate.Ballid = 0;
					ballstate.Active = true;
                }
                else {
                    // Drops the first four characters, so "Ball7" gives 7. Other ball names must
                    // follow that form or int.Parse throws.
                    string ballNumberText = name.Substring(4);
                    ballstate.Ballid = int.Parse(ballNumberText);
                }
                
                GameManager.Instance.BallStatuses.Add(ballstate);
            }
        }
    }
}
