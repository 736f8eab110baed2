/*
 * Lets plain classes run Unity coroutines. Each key object gets its own GameObject, named by the
 * key's ToString, carrying an EnumeratorMono that runs its routines. StopAllCoroutines for a key
 * stops them, destroys the host and forgets the key, so the next StartCoroutine for that key
 * builds a new host.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GalriLor;

namespace GalriLor
{
public class EnumeratorManager : Singleton<EnumeratorManager>
{
    //缓存携程节点
    private Dictionary<object, GameObject> m_enumerators = new Dictionary<object, GameObject>();

    public void StartCoroutine(IEnumerator routine, object className)
    {
        EnumeratorMono mono = null;
        GameObject obj = null;

        if (m_enumerators.TryGetValue(className, out obj))
        {
            mono = obj.GetComponent<EnumeratorMono>();
        }
        else
        {
            obj = new GameObject(className.ToString());
            mono = obj.AddComponent<EnumeratorMono>();
            m_enumerators.Add(className, obj);
        }
        // A null routine still creates the host but starts nothing.
        if (mono != null && routine != null)
        {
            mono.StartCoroutine(routine);
        }
    }
    public void StopAllCoroutines(object className)
    {
        GameObject obj = null;
        if (m_enumerators.TryGetValue(className, out obj))
        {
            EnumeratorMono mono = obj.GetComponent<EnumeratorMono>();
            if (mono != null)
            {
                mono.StopAllCoroutines();
            }
            UnityEngine.Object.Destroy(mono);
            UnityEngine.Object.Destroy(obj);
            m_enumerators.Remove(className);
            mono = null;
            obj = null;
        }
    }
}
}
