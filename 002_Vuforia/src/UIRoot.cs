/*
 * Keeps the first UIRoot alive across scene loads and runs UIJumpEvent.Init once; any later copy
 * destroys its own object.
 */
using UnityEngine;
using GalriLor;

public class UIRoot : MonoBehaviour
{
    private static UIRoot m_instance;

    void Awake()
    {
        if (m_instance == null)
        {
            DontDestroyOnLoad(gameObject);
            m_instance = this;
            //初始化事件中心
            //执行这里才能将方法注册到事件中
            UIJumpEvent.Instance.Init();
        }
        else
        {
            Destroy(gameObject);
        }
    }

}
