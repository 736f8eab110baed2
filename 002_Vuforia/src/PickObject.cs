/*
 * Lets a tap on the tracked model start the break-card flow. Each frame, MobilePick casts a ray
 * from the main camera through a finished single touch. If the hit object carries the image-target
 * model tag and no break card is active, it is passed to BreakCard. MousePick does the same for a
 * left-button release.
 */
using UnityEngine;

public class PickObject : MonoBehaviour
{

    void Start()
    {

    }

    // Update is called once per frame    
    void Update()
    {
        // 处理手机端网格的点击
        MobilePick();
    }

    // 处理手机端触摸
    private void MobilePick()
    {
        if (Input.touchCount != 1)
        {
            // Multi-finger gestures are ignored, so pinches and two-finger drags never count as
            // taps.
            return;
        }
        if (Input.GetTouch(0).phase == TouchPhase.Ended && Camera.main != null)
        {
            RaycastHit _hit;
            Ray _ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
            if (Physics.Raycast(_ray, out _hit))
            {
                // IsBreakCard being set means the flow has already started, so repeat taps are
                // ignored.
                if (_hit.transform != null && _hit.transform.tag.Equals(GalriLor.Singleton<GlobalData>.Instance.ImagetTargetModelTag) && !GalriLor.Singleton<GlobalMark>.Instance.IsBreakCard)
                {
                    GalriLor.Singleton<BreakCard>.Instance.OnBreakCard(_hit.transform.gameObject);        //当火箭被点击后
                }
            }
        }
    }

    // 处理PC端鼠标点击
    private void MousePick()
    {
        if (Input.GetMouseButtonUp(0) && Camera.main != null)
        {
            Ray _ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit _hit;
            if (Physics.Raycast(_ray, out _hit))
            {
                if (_hit.transform != null && _hit.transform.tag.Equals(GalriLor.Singleton<GlobalData>.Instance.ImagetTargetModelTag) && !GalriLor.Singleton<GlobalMark>.Instance.IsBreakCard)
                {
                    GalriLor.Singleton<BreakCard>.Instance.OnBreakCard(_hit.transform.gameObject);        //当火箭被点击后
                }
            }
        }
    }
}
