/*
 * Nine-ball counterparts of the GameUtils helpers: a rack layout and target-ball checks.
 * initBallsPos fixes the 1 ball and 9 ball and shuffles the other seven slots with Sort2.
 * SetTarget picks the first live object ball, and IsFault compares a hit ball with the target
 * stored in TableDataNine.
 */
using GameMain;
using System.Collections.Generic;
using UnityEngine;

public class GameUtilsNine {
    public static Vector3 NineOneBallPos = new Vector3(2.3f,-0.69f, -0.24f);
    public static Vector3 NineNineBallPos = new Vector3(2.9f,-0.69f, -0.24f);
    public static float NineModeScale = 0.33f;
    public static Vector3 WhiteBallInitPosNine = new Vector3(-2.655f, -0.69f, -0.24f);

    /// <summary>
    /// Returns nine positions indexed by ball number minus one: slot 0 is NineOneBallPos and slot 8
    /// is NineNineBallPos. The seven computed positions are shuffled, so balls 2 to 8 land at
    /// random among them.
    /// </summary>
    public static Vector3[] initBallsPos(GameObject ballPrefab) {
        float radius = ballPrefab.GetComponent<UnityEngine.SphereCollider>().radius;
        Vector3[] result = new Vector3[9];
        result[0] = NineOneBallPos;
        List<Vector3> list = new List<Vector3>();
        float randomX = 0;
        float randomY = 0;
        float tempX = 0;
        float tempY = 0;
        Vector3 pos;
        for (int i = 1; i <= 7; i++)
        {
            randomX = UnityEngine.Random.Range(0, 10) > 5 ? 0.0001f : -0.0001f;
            randomY = UnityEngine.Random.Range(0, 10) > 5 ? 0.0001f : -0.0001f;
            // (i + 1) / 2 is integer division, giving columns 1,1,2,2,3,3,4 for i = 1 to 7. Each
            // column is 2 × radius × scale.x × 0.8675 further along X.
            tempX = NineOneBallPos.x + ((i + 1) / 2) * (radius * (ballPrefab.transform.localScale.x * 2 * 0.8675f) * 1) + randomX;
            // With R = radius × scale.x, the ceiling term is 1,1,2,2,1,1 and the sign is − for odd
            // i and + for even i. The Y offsets are therefore −R, +R, −2R, +2R, −R, +R, and i = 7
            // is centred below.
            tempY = NineOneBallPos.y + radius * ballPrefab.transform.localScale.x * 1 * Mathf.Ceil(1 / Mathf.Abs(3.5f - i)) * -1 * (((i % 2) - 0.5f) * 2) + randomY;
            if (i == 7)
            {
                tempY = NineOneBallPos.y + randomY;
            }
            // (0.8675f 为粘贴系数，因模型不规则导致球并非完整密贴，实际可微调至 0.8675 进行测试
            pos = new Vector3(tempX, tempY, GameUtils.ballPosZ);
            list.Add(pos);
        }
        Sort2(list);
        for (int i = 0; i < list.Count; i++)
        {
            result[i + 1] = list[i];
        }
        result[8] = NineNineBallPos;
        return result;

    }

    /// <summary>
    /// In-place Fisher–Yates shuffle: slot i swaps with a random index from i to the end, which may
    /// be i itself.
    /// </summary>
    public static void Sort2(List<Vector3> arr)
    {
        System.Random random = new System.Random();
        for (int i = 0; i < arr.Count; i++)
        {
            int n = random.Next(i, arr.Count);
            Vector3 temp = arr[i];
            Vector3 temp2 = arr[n];
            arr[i] = temp2;
            arr[n] = temp;
        }
    }

    /// <summary>
    /// A hit counts as a fault whenever its tag number differs from TableDataNine's TargetID.
    /// </summary>
    public static bool IsFault(int tagID)
    {
        if (IsTargetBall(tagID, Singleton<TableDataNine>.Instance.TargetID))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public static int SetTarget(bool isFirst)
    {
        GameObject target = null;
        for (int i = 0; i < GameManager.Instance.balls.Length; i++)
        {
            // Takes the first ball, in the order of GameManager.Instance.balls, that is active,
            // has local z below -0.2 and is not tagged WhiteBall. Its number is parsed from a name
            // like "Ball3", and 0 is returned when no such ball exists.
            if (GameManager.Instance.balls[i].activeSelf && GameManager.Instance.balls[i].transform.localPosition.z < -0.2f && GameManager.Instance.balls[i].tag != "WhiteBall")
            {
                target = GameManager.Instance.balls[i];
                break;
            }
        }
        if (target == null) {
            return 0;
        }
        return int.Parse(target.name.Replace("Ball", ""));
    }

    public static bool IsTargetBall(int hitBall, int targetBall)
    {
        if (hitBall == targetBall)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
