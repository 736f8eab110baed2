/*
 * Two dictionaries keyed alike, one of access records and one of cached objects; ObjectPoolManager
 * adds and removes each key in both together.
 */
using System.Collections.Generic;

namespace GalriLor
{
    /// <summary>
    /// 缓存
    /// </summary>
    public class ElementBuffer<TKey, Tobject>
    {
        /// <summary>
        /// 用于删除操作 管理对象
        /// </summary>
        public Dictionary<TKey, ReadFlag> ReadFlagBuffer = new Dictionary<TKey, ReadFlag>();
        public Dictionary<TKey, Tobject> ObjectBuffer = new Dictionary<TKey, Tobject>();
    }
}
