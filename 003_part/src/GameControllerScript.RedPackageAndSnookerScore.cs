/*
 * Manages the PVE red-package objects kept for each pot, converts the six pocket positions from
 * table-camera world space into UI canvas coordinates, and declares default snooker scoring hooks.
 * Each red package is stored under an int pot key, with its DOTween sequence in a parallel
 * dictionary, so removal kills the sequence before destroying the object. setPotPosToCanvas fills
 * mRedPos once, in a fixed pocket order, by chaining _3dWorldToCanvasPos and _worldToCanvasPos.
 */
using DG.Tweening;
using GameMain;
using QualeZo;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public partial class GameControllerScript : MonoBehaviour
{

    //背景音乐播放计数器
    private List<int> taskIDs = new List<int>();
    //球被落袋后的动画控制

    private Dictionary<Transform, List<PotedAniData>> potedDic = new Dictionary<Transform, List<PotedAniData>>();//[洞][缓存动画列表]
    /// <summary>
    /// Maps each pot transform to one GameObject, next to potedDic, which keeps a list of cached
    /// pocketing animation data for each pot.
    /// </summary>
    private Dictionary<Transform, GameObject/*tran洞*/> potedHisDic = new Dictionary<Transform, GameObject>();


    //2017/10/25 控制游戏中副机的球杆是否可点击
    public bool canClick = true;

    //是否需要大小写变换的文本的List集合
    protected List<Text> m_TextTraditionalList = new List<Text>();
    protected List<TextMesh> m_TextMeshTraditionalList = new List<TextMesh>();

    private Color mColor = new Color(255.0f / 255.0f, 208.0f / 255.0f, 94f / 255.0f, 255f);

    private Vector3 mouseDownPos = Vector3.zero;  //记录鼠标开始按下的点 客户端使用坐标而非射线 清杆救星


    private int playerBgAlpha1 = 1;
    private int playerBgAlpha2 = 1;



    private List<GameObject> mRedPackageList = new List<GameObject>();
    /// <summary>
    /// Red-package objects keyed by pot; mRedPackageSequenceDic holds the tween for the same key,
    /// and both removal methods clear the two dictionaries together.
    /// </summary>
    private Dictionary<int, GameObject> mRedPackageDic = new Dictionary<int, GameObject>();

    private Dictionary<int, DG.Tweening.Sequence> mRedPackageSequenceDic = new Dictionary<int, DG.Tweening.Sequence>();

    /// <summary>
    /// Canvas-local pocket positions, indexed 0 to 5 in the order set by setPotPosToCanvas.
    /// </summary>
    private List<Vector3> mRedPos = new List<Vector3>();

    //PVE红包球删除
    public void RemovePveRedPackage(int pot)
    {
        // The sequence is killed first so no tween step runs on the object destroyed below; a pot
        // with no entry is skipped without error.
        if(mRedPackageSequenceDic.ContainsKey(pot))
        {
            mRedPackageSequenceDic[pot].Kill();
            mRedPackageSequenceDic.Remove(pot);
        }

        if(mRedPackageDic.ContainsKey(pot))
        {
            Destroy(mRedPackageDic[pot]);
            mRedPackageDic.Remove(pot);
        }
    }
    //PVE红包球删除
    public void RemoveAllPveRedPackage()
    {
        foreach(var it in mRedPackageSequenceDic)
        {
            it.Value.Kill();
        }

        // Fresh empty dictionaries replace the old ones once every sequence is killed and every
        // object destroyed.
        mRedPackageSequenceDic = new Dictionary<int, DG.Tweening.Sequence>();

        foreach (var it in mRedPackageDic)
        {
            Destroy(it.Value);
        }

        mRedPackageDic = new Dictionary<int, GameObject>();
    }



    /// <summary>
    /// 显示隐藏PVE红包球
    /// </summary>
    /// <param name="isShow"></param>
    public void SetPveRedPackageActive(bool isShow)
    {
        foreach (var it in mRedPackageDic)
        {
            it.Value.SetActive(isShow);
        }
    }
    /// <summary>
    /// 将6个袋口坐标转化为Canvas下坐标
    /// </summary>
    private void setPotPosToCanvas()
    {
        // Rebuilds only when fewer than six positions are cached, so once all six are stored later
        // calls do nothing. If MainCamera is not found the list stays empty and the next call
        // tries again.
        if (mRedPos == null || mRedPos.Count < 6)
        {
            mRedPos = new List<Vector3>();

            GameObject MainCamera = GameObject.Find("MainCamera");
            if(MainCamera)
            {
                var _offsetX = 0f;
                var _offsetY = 0f;
                var _potPath = "";

                // The lambda reads _potPath, _offsetX and _offsetY from the enclosing scope when
                // it runs, so the loop must set them before each PotPosAct call.
                Action PotPosAct = () =>
                {
                    var _pot = GameObject.Find(_potPath);

                    var _potPos = _pot.transform;

                    var _pos = new Vector3(_potPos.position.x + _offsetX, _potPos.position.y + _offsetY, _potPos.position.z);

                    var _posScreen = _3dWorldToCanvasPos(_pos, MainCamera.GetComponent<Camera>());
                    _posScreen = _worldToCanvasPos(GameMain.GameMain.uiroot.GetComponent<Canvas>(), _posScreen);

                    mRedPos.Add(_posScreen);
                };


                // Fixed order: up-right, up-center, up-left, down-left, down-center, down-right.
                // Corner pots get a 0.1 world-unit x/y shift and center pots none; for example, i
                // = 0 takes potUpRight at (x + 0.1, y + 0.1).
                for(var i = 0; i < 6; ++i)
                {

                    _offsetX = 0f;
                    _offsetY = 0f;

                    switch(i)
                    {
                        case 0:
                            _potPath = "Table/Pots/potUpRight";
                            _offsetX = 0.1f;
                            _offsetY = 0.1f;
                            break;

                        case 1:
                            _potPath = "Table/Pots/potUpCenter";
                            _offsetX = 0f;
                            _offsetY = 0f;
                            break;

                        case 2:
                            _potPath = "Table/Pots/potUpLeft";
                            _offsetX = 0.1f;
                            _offsetY = -0.1f;
                            break;

                        case 3:
                            _potPath = "Table/Pots/potDownLeft";
                            _offsetX = -0.1f;
                            _offsetY = -0.1f;
                            break;

                        case 4:
                            _potPath = "Table/Pots/potDownCenter";
                            _offsetX = 0f;
                            _offsetY = 0f;
                            break;

                        case 5:
                            _potPath = "Table/Pots/potDownRight";
                            _offsetX = -0.1f;
                            _offsetY = 0.1f;
                            break;
                    }

                    PotPosAct();
                }
            }
        }
    }

    private Vector2 _3dWorldToCanvasPos(Vector3 world, Camera m_mainCamera)
    {
        // Maps through viewport space: the point's 0 to 1 position in the main camera's view is
        // placed at the same viewport position of the UI camera named Camera under uiroot, and the
        // Vector2 return drops z.
        Vector3 UIuvPosition = m_mainCamera.WorldToViewportPoint(world);
        return GameMain.GameMain.uiroot.transform.GetChildComponent<Camera>("Camera").ViewportToWorldPoint(UIuvPosition);
    }

    public Vector2 _worldToCanvasPos(Canvas canvas, Vector3 world)
    {
        var position = new Vector2();
        Camera camera = canvas.GetComponent<Camera>();
        // Converts the point into the canvas RectTransform's local space using the Camera
        // component on the canvas object; the result is written to position.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, world, camera, out position);
        return position;
    }

    //更新记分牌
    protected virtual void updateSnkScore(int self)
    {
    }
    /// <summary>
    /// Base defaults: these hooks return 0 or do nothing, so a game type that does not override
    /// them has no let count, give-up or snooker score.
    /// </summary>
    public virtual int ReturnLetNum()
    {
        return 0;
    }

    public virtual void ResetLetNum()
    {
    }
    public virtual void SetLet(bool isCan = false)
    {
    }
    protected virtual void giveUp()
    {
    }
    public virtual void SetGiveUp(bool isCan = false)
    {
    }

    public virtual void SetScoreSnk(List<int> score = null)
    {
    }

    public virtual int GetOffsetScore()
    {
        return 0;
    }
    public virtual int GetFaultScore()
    {
        return 0;
    }
    public virtual void UpdateOffsetScore(int score)
    {
    }
    public virtual void UpdateSurplusScore(int score)
    {
    }

    /// <summary>
    /// 调试输出
    /// </summary>
    protected void _Trace(string msg)
    {
        Log.Info(msg);
    }
}
