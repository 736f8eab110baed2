/*
 * Rotates a model, or its first descendant carrying the rotate tag, in response to single-finger
 * drags, turning drag distance into degrees. DragX and DragY read the one moving touch and divide
 * it by the shorter screen side, which Start records. ExecRotate multiplies those values by
 * rotateSpeed and applies the turn, but only while the break-card singleton holds an object.
 * Horizontal drag turns the model about Y, and vertical drag turns it about X. DampenFactor is a
 * separate helper for exponential easing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModelRotateOp : MonoBehaviour
{
    private float x = 0.0F;
    private float y = 0.0F;

    /// <summary>
    /// Constant gain that turns a normalized drag into degrees.
    /// </summary>
    public static float rotateSpeed
    {
        get
        {
            return 50000f;
        }
    }

    /// <summary>
    /// ExecRotate uses this flag to choose between Space.Self and Space.World.
    /// </summary>
    private bool isRotateSelf = false;   //是否始终围绕自己Y轴旋转

    private Transform m_tram;
    private Quaternion m_targetRotation;

    public float Dampening = 10.0f;

    private bool isRotateX = true;     //为true则能上下旋转，否则不能上下旋转。跟随图片识别对象不能上下旋转，跟随地面的可以上下旋转

    /// <summary>
    /// Static, so every instance shares it. It stays 1 until a Start runs, then holds min(width,
    /// height) in pixels.
    /// </summary>
    private static float m_screenSize = 1.0f;   //屏幕大小
    public static float DragX
    {
        get
        {
            Touch[] touchArray = Input.touches;
            if (touchArray != null && Input.touchCount == 1)
            {
                Touch _touch = touchArray[0];
                if (_touch.phase == TouchPhase.Moved)
                {
                    // _scaleTime works out to 60 × Time.deltaTime. For example, 30 px with touch
                    // and frame times of 0.016 s on a 1080 px side gives about 0.00043, which
                    // rotateSpeed turns into about 21 degrees.
                    float _scaleTime = 60.0f / (1.0f / Time.deltaTime);
                    return _touch.deltaPosition.x * _touch.deltaTime * _scaleTime / m_screenSize;
                }
            }
            // Zero when there is no touch, more than one touch, or the touch is not moving.
            return 0f;
        }
    }

    public static float DragY
    {
        get
        {
            Touch[] touchArray = Input.touches;

            if (touchArray != null && Input.touchCount == 1)
            {
                Touch _touch = touchArray[0];
                if (_touch.phase == TouchPhase.Moved)
                {
                    float _scaleTime = 60.0f / (1.0f / Time.deltaTime);
                    return _touch.deltaPosition.y * _touch.deltaTime * _scaleTime / m_screenSize;
                }
            }
            return 0.0f;
        }
    }

    // Use this for initialization
    void Start()
    {
        m_screenSize = Math.Min(Screen.width, Screen.height);
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
        m_targetRotation = transform.localRotation;

        List<Transform> _rotateTranList = new List<Transform>();
        // Recursive search. The first match wins; otherwise the script's own transform is rotated.
        GlobalUtils.FindGameObjectsWithTagRecursive(this.transform, GlobalUtils.RotateTag, ref _rotateTranList);
        if (_rotateTranList.Count > 0)
        {
            m_tram = _rotateTranList[0];
        }
        else
        {
            m_tram = this.transform;
        }
        // Replaces the value read from the script's own transform, so the target rotation matches
        // the transform that actually turns.
        m_targetRotation = m_tram.localRotation;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
            }
        }

        if (Application.isPlaying && UnityEngine.GUIUtility.hotControl == 0)
        {
        }
    }

    private void ExecRotate()
    {
        // Nothing rotates until the break-card singleton holds an object.
        if (GalriLor.Singleton<BreakCard>.Instance.BreakObj == null || m_tram == null)
        {
            return;
        }
        Debug.Log(">>>" + DragX + "---" + DragY);
        // The axes cross over: vertical drag feeds the X angle and horizontal drag feeds the Y
        // angle.
        x = DragY * rotateSpeed;
        y = DragX * rotateSpeed;

        Space _space = isRotateSelf ? Space.Self : Space.World;

        Vector3 rotVec = new Vector3(0f, y, 0f);
        // Up-down rotation, about the X axis, is applied only when isRotateX is true.
        if (isRotateX == true)
        {
            // The X angle is applied with its sign flipped.
            rotVec.x = -x;
        }
        m_tram.Rotate(rotVec, _space);
    }
    /// <summary>
    /// Returns 1 − e^(−dampening × elapsed), a fraction in [0,1) for non-negative inputs. For
    /// example, dampening 10 and elapsed 0.1 give 1 − e^−1 ≈ 0.63.
    /// </summary>
    public static float DampenFactor(float dampening, float elapsed)
    {
        return 1f - Mathf.Pow(2.7182817f, -dampening * elapsed);
    }
}
