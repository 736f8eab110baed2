/*
 * Registers this object with BreakCard and sets the first clip of its animator to call OnFireEnd
 * when that clip finishes. It then hides the object. OnFireEnd broadcasts the animation-end event.
 */
using UnityEngine;
using GalriLor;

public class RockectAnimatorMonoBrhaviour : MonoBehaviour
{
    void Awake()
    {
        Singleton<BreakCard>.Instance.InitRocketAnimator(this.gameObject);
        Animator _animator = GetComponent<Animator>();
        AnimationClip[] _clips = _animator.runtimeAnimatorController.animationClips;        //动作播放结束添加动作播放结束回调函数
        // Only the first clip gets the callback; a controller with no clips gets none.
        if (_clips.Length > 0 && _clips[0] != null)
        {
            AnimationEvent _endEvent = new AnimationEvent();
            // Placing the event at the clip's length makes the callback run as the clip ends.
            _endEvent.time = _clips[0].length;
            _endEvent.functionName = "OnFireEnd";
            // AddEvent changes the shared clip, so an Awake adds the event only when no earlier one did.
            _clips[0].AddEventOnce(_endEvent);
        }
        this.gameObject.SetActive(false);
    }

    private void OnEnable()
    {

    }

    public void OnFireEnd()
    {
        Debug.Log("xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");
        Singleton<EventCenter>.Instance.SendEvent(new EventMessage(EventIDDefine.RocketAnimator_End)); //发布火舌热力尾巴动画结束消息
    }
}
