/*
 * Defines the contracts for loaded assets. IAsset exposes a file name, the underlying Unity
 * object, and release and clear calls. IGameAsset adds dependency tracking, access to the created
 * GameObject, transform and size setters, and typed getters for materials, shaders, sprites, fonts
 * and textures. CreateGameAssetEvent hands a created asset to a listener along with an optional
 * parameter.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QualeZo
{
    
    public delegate void CreateGameAssetEvent(IAsset obj, object param = null);
    public interface IAsset
    {
        string GetFileName();
        UnityEngine.Object GetAbres();
        void Release();
        void Clear();
    }

    public interface IGameAsset : IAsset
    {
        /// <summary>
        /// These members repeat the IAsset ones, and one public method in an implementing class
        /// satisfies both declarations.
        /// </summary>
        string GetFileName();
        void AddDependsAsset(List<IAsset> assetList);
        UnityEngine.Object GetAbres();
        void Release();
        void Clear();

        GameObject GetEfftObject();
        GameObject GetGameObject();
        void Destory();

        void SetParent(Transform tran);
        void SetName(string name);
        void SetSizeDetal(Vector2 v2);
        void SetOffsetMin(Vector2 v2);
        void SetLocalPosition(Vector3 v3);
        void SetLocalScale(Vector3 v3);
        void SetLocalPositionY(float y);
        Vector3 GetPosition();
        Vector3 GetLocalPosition();
        float GetWidth();
        float GetHeight();
        Material GetMaterial();
        PhysicMaterial GetPhysicMaterial();
        UnityEngine.Object GetPrefab();
        Shader GetShader();
        Sprite GetSprite(string strName);
        Font GetFont();
        Sprite GetSprite();
        Texture GetTexture();
    }
}
