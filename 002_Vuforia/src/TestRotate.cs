/*
 * Rotates a model by one-finger drags. Start picks the first descendant carrying the rotate tag,
 * or this object if there is none. Each frame while the button is held, the touch movement is
 * scaled into degrees and applied around world axes.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestRotate : MonoBehaviour
{
    private static float m_screenSize = 1;

    float x = 0, y = 0;
    Vector3 angle;

    //需要操作的模型
    Transform m_tran;

    void Start()
    {
        // The smaller screen side normalizes drags, so the same finger motion relative to the
        // screen turns the model equally at any resolution.
        m_screenSize = Mathf.Min(Screen.width, Screen.height);
        List<Transform> list = new List<Transform>();
        GlobalUtils.FindGameObjectsWithTagRecursive(this.transform, GlobalUtils.RotateTag, ref list);
        if (list.Count > 0)
        {
            m_tran = list[0];
        }
        else
        {
            m_tran = this.transform;
        }
        Vector3 angle = m_tran.eulerAngles;
        x = angle.x;
        y = angle.y;
    }

    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            // Horizontal drag becomes the turn about world Y and vertical drag the turn about
            // world X.
            y = DragX * 2500;
            x = DragY * 2500;
        }
        else
        {
            x = y = 0;
        }

        if (x != 0 || y != 0)
        {
            angle = new Vector3(x, -y, 0);

            // Turns by the drag alone, in world space, as RotateControl does.
            m_tran.Rotate(angle, Space.World);
        }
    }

    public static float DragX
    {
        get
        {
            Touch[] ts = Input.touches;
            if (ts != null && Input.touchCount == 1)
            {
                Touch t = ts[0];
                if (t.phase == TouchPhase.Moved)
                {
                    // scaleTime equals 60 times the frame time, so it is 1 at 60 fps. For example,
                    // a 12-pixel move with touch deltaTime 1/60 on a 1080-pixel short side gives
                    // 12 × 1/60 / 1080 ≈ 0.000185, which Update multiplies by 2500 to get about
                    // 0.46 degrees.
                    float scaleTime = 60f / (1f / Time.deltaTime);
                    return t.deltaPosition.x * t.deltaTime * scaleTime / m_screenSize;
                }
                else return 0;
            }
            else return 0;

        }
    }

    /// <summary>
    /// 单位时间内需要移动的高度
    /// </summary>
    /// <returns></returns>
    public static float DragY
    {
        get
        {
            Touch[] ts = Input.touches;
            if (ts != null && Input.touchCount == 1)
            {
                Touch t = ts[0];
                if (t.phase == TouchPhase.Moved)
                {
                    float scaleTime = 60f / (1f / Time.deltaTime);
                    return t.deltaPosition.y * t.deltaTime * scaleTime / m_screenSize;

                }
                else return 0;
            }
            else return 0;

        }
    }
}
