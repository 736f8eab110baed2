/*
 * Rotates the object, or its first descendant with the rotate tag, in world space while the
 * primary mouse button is held. It uses single-touch drag deltas normalized by the shorter screen
 * side. Vertical drag turns about X, and horizontal drag turns about Y with its sign flipped.
 * Rotation is skipped while an IMGUI control holds the pointer.
 */
using System.Collections.Generic;
using UnityEngine;

public class RotateControl : MonoBehaviour
{
    public static float rotateSpeed
    {
        get
        {
            return 55000f;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Static and shared by all instances; DragX and DragY divide by it.
        m_screenSize = System.Math.Min(Screen.width, Screen.height);
        List<Transform> _rotateTranList = new List<Transform>();
        GlobalUtils.FindGameObjectsWithTagRecursive(this.transform, GlobalUtils.RotateTag, ref _rotateTranList);
        if (_rotateTranList.Count > 0)
        {
            m_tran = _rotateTranList[0];
        }
        else
        {
            m_tran = this.transform;
        }
        Vector3 _angles = m_tran.eulerAngles;
        m_x = _angles.x;
        m_y = _angles.y;
    }

    // Update is called once per frame
    void Update()
    {
        // 旋转逻辑
        if (Application.isPlaying && UnityEngine.GUIUtility.hotControl == 0)
        {
            // When the button is up, both angles are reset, so no rotation carries over to the
            // next frame.
            if (Input.GetKey(KeyCode.Mouse0) || Input.GetMouseButton(0))
            {
                m_y = DragX * rotateSpeed;
                m_x = DragY * rotateSpeed;
            }
            else
            {
                m_y = 0.0f;
                m_x = 0.0f;
            }
            // Skips the Rotate call when there is no drag.
            if (m_x != 0 || m_y != 0)
            {
                m_angle = new Vector3(m_x, -m_y, 0);
                m_tran.Rotate(m_angle, Space.World);
            }
        }
    }

    private float m_x = 0.0F;
    private float m_y = 0.0F;
    private Transform m_tran;
    private Vector3 m_angle;

    //屏幕大小
    private static float m_screenSize = 0.0f;
    // 水平拖动
    public static float DragX
    {
        get
        {
            Touch[] _touchArray = Input.touches;
            if (_touchArray != null && Input.touchCount == 1)
            {
                Touch _touch = _touchArray[0];
                if (_touch.phase == TouchPhase.Moved)
                {
                    // Works out to 60 × Time.deltaTime. For example, 30 px with touch and frame
                    // times of 0.016 s on a 1080 px side gives about 0.00043, which rotateSpeed
                    // turns into about 23.5 degrees.
                    float _scaleTime = 60.0f / (1.0f / Time.deltaTime);
                    return _touch.deltaPosition.x * _touch.deltaTime * _scaleTime / m_screenSize;
                }
            }
            return 0f;
        }
    }
    // 垂直拖动
    public static float DragY
    {
        get
        {
            Touch[] _touchArray = Input.touches;
            if (_touchArray != null && Input.touchCount == 1)
            {
                Touch _touch = _touchArray[0];
                if (_touch.phase == TouchPhase.Moved)
                {
                    float _scaleTime = 60.0f / (1.0f / Time.deltaTime);
                    return _touch.deltaPosition.y * _touch.deltaTime * _scaleTime / m_screenSize;
                }
            }
            return 0f;
        }
    }
}
