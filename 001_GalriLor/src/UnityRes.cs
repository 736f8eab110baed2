/*
 * Defines resource load kinds and the callback types used by the loaders.
 */
namespace GalriLor
{
    /// <summary>
    /// 资源加载的类型
    /// </summary>
    public enum ResourceType
    {
        ASSET,
        PREFAB,
        /// <summary>
        /// These aliases compare equal to PREFAB.
        /// </summary>
        ASSET_PREFAB = PREFAB,
        GAMEOBJECT = PREFAB,
    }

    public delegate void ResLoadCallBack(LoadItem item);

    public delegate void XmlLoadCallBack(object item, string xmlPath);

    public delegate void SceneLoadCallBack(string name);
}
