using UnityEngine;
using GalriLor;

public class RocketMonoBehaviour : MonoBehaviour
{

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 动作播放结束调用
    /// </summary>
    public void OnFireEnd()
    {
        // Called by an animation event when the launch animation ends.
        Singleton<EventCenter>.Instance.SendEvent(new EventMessage(EventIDDefine.Rocket_FireEnd));      //发布火箭起飞结束事件
    }
}
