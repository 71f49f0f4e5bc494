/*
 * Wraps one loaded Unity object and serves typed views of it; each typed getter casts that same
 * object with as and gets null when the type does not match. A prefab is instantiated the first
 * time it is needed and then cached. Every setter and geometry getter acts on that single
 * instance, creating it first if needed. Release destroys the instance and releases the
 * dependencies. Clear also drops the loaded object and the cached sprites, after which
 * GetGameObject returns null.
 */
using System.Collections.Generic;
using QualeZo;
using UnityEngine;

namespace GameMain
{
    /// <summary>
    /// 一个载入的资源：持有载入的对象（字体、贴图、精灵、预制体……），各 Get 从它取。
    /// 预制体由 GetGameObject 实例化一次，Set 系列作用在这个实例上；
    /// 图集资源的对象是图集贴图，GetSprite(name) 取其中的精灵，同名取到同一个。
    /// </summary>
    public class GameAsset : IGameAsset
    {
        readonly string mFileName;
        Object mAbres;
        GameObject mGameObject;
        readonly Dictionary<string, Sprite> mSprites = new Dictionary<string, Sprite>();
        readonly List<IAsset> mDepends = new List<IAsset>();

        public GameAsset(string fileName, Object abres)
        {
            mFileName = fileName;
            mAbres = abres;
        }

        public string GetFileName()
        {
            return mFileName;
        }

        /// <summary>记下依赖的资源，Release 时一并释放</summary>
        public void AddDependsAsset(List<IAsset> assetList)
        {
            mDepends.AddRange(assetList);
        }

        public Object GetAbres()
        {
            return mAbres;
        }

        /// <summary>用完：销毁由它实例化的对象，并释放依赖的资源</summary>
        public void Release()
        {
            Destory();
            foreach (IAsset asset in mDepends)
            {
                // Dependencies are released after the instance is destroyed, and the list is
                // emptied so a second Release does not release them again.
                asset.Release();
            }
            mDepends.Clear();
        }

        /// <summary>释放并丢掉载入的对象，之后各 Get 取不到东西</summary>
        public void Clear()
        {
            Release();
            mAbres = null;
            mSprites.Clear();
        }

        /// <summary>特效就是由资源实例化出的对象</summary>
        public GameObject GetEfftObject()
        {
            return GetGameObject();
        }

        /// <summary>预制体的实例，第一次取时创建；不是预制体时为 null</summary>
        public GameObject GetGameObject()
        {
            GameObject prefab = mAbres as GameObject;
            // A UnityEngine.Object tests false once it has been destroyed, so an instance
            // destroyed elsewhere is created again on the next call.
            if (!mGameObject && prefab != null)
            {
                mGameObject = Object.Instantiate(prefab);
                // Keeps the prefab's name instead of the "(Clone)" suffix that Instantiate adds.
                mGameObject.name = prefab.name;
            }
            return mGameObject;
        }

        public void Destory()
        {
            if (mGameObject)
            {
                Object.Destroy(mGameObject);
            }
            // Set to null even when nothing existed, so the next GetGameObject builds a new
            // instance.
            mGameObject = null;
        }

        public void SetParent(Transform tran)
        {
            // With worldPositionStays false, the local position, rotation and scale stay as
            // authored, now relative to the new parent.
            GetGameObject().transform.SetParent(tran, false);
        }

        public void SetName(string name)
        {
            GetGameObject().name = name;
        }

        public void SetSizeDetal(Vector2 v2)
        {
            // This setter, SetOffsetMin, GetWidth and GetHeight need a RectTransform on the
            // instance.
            GetGameObject().GetComponent<RectTransform>().sizeDelta = v2;
        }

        public void SetOffsetMin(Vector2 v2)
        {
            GetGameObject().GetComponent<RectTransform>().offsetMin = v2;
        }

        public void SetLocalPosition(Vector3 v3)
        {
            GetGameObject().transform.localPosition = v3;
        }

        public void SetLocalScale(Vector3 v3)
        {
            GetGameObject().transform.localScale = v3;
        }

        public void SetLocalPositionY(float y)
        {
            Transform t = GetGameObject().transform;
            // Vector3 is a struct, so the whole localPosition is assigned again with only y
            // changed.
            t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z);
        }

        public Vector3 GetPosition()
        {
            return GetGameObject().transform.position;
        }

        public Vector3 GetLocalPosition()
        {
            return GetGameObject().transform.localPosition;
        }

        public float GetWidth()
        {
            return GetGameObject().GetComponent<RectTransform>().rect.width;
        }

        public float GetHeight()
        {
            return GetGameObject().GetComponent<RectTransform>().rect.height;
        }

        public Material GetMaterial()
        {
            return mAbres as Material;
        }

        public PhysicMaterial GetPhysicMaterial()
        {
            return mAbres as PhysicMaterial;
        }

        public Object GetPrefab()
        {
            return mAbres;
        }

        public Shader GetShader()
        {
            return mAbres as Shader;
        }

        /// <summary>图集里名为 strName 的精灵，贴图是图集贴图</summary>
        public Sprite GetSprite(string strName)
        {
            Sprite sprite;
            if (!mSprites.TryGetValue(strName, out sprite))
            {
                sprite = new Sprite { name = strName, texture = mAbres as Texture2D };
                mSprites[strName] = sprite;
            }
            return sprite;
        }

        public Font GetFont()
        {
            return mAbres as Font;
        }

        public Sprite GetSprite()
        {
            return mAbres as Sprite;
        }

        public Texture GetTexture()
        {
            return mAbres as Texture;
        }
    }
}
