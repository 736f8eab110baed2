/*
 * Listens for Camera_Reset and, at the end of that frame, returns both this object and the main
 * camera to zero local position, identity rotation and unit scale.
 */
using UnityEngine;
using System.Collections;
using GalriLor;

public class CameraControl : MonoBase
{
    Rect m_rect;

    Transform m_cameraTransform = null;

    void Start()
    {
        m_rect = new Rect(Screen.width * 0.5f - 100f , Screen.height * 0.5f - 50f, 200f, 100f);

        m_cameraTransform = Camera.main.transform;

        // Start must run before the event can be handled, because it caches the camera transform
        // that the reset uses.
        RegisterMessage(EventIDDefine.Camera_Reset, OnEvent);
    }

    void OnEvent(EventMessage evt)
    {
        switch(evt.EventID)
        {
            case EventIDDefine.Camera_Reset:
                OnCameraReset(evt);
            break;
            default:
            break;
        }
    }

    void OnCameraReset(EventMessage evt)
    {
        StartCoroutine(Reset());
    }

    IEnumerator Reset()
    {
        yield return new WaitForEndOfFrame();

        transform.localPosition = Vector3.zero;

        transform.localRotation = Quaternion.Euler(Vector3.zero);

        transform.localScale = Vector3.one;

        m_cameraTransform.localPosition = Vector3.zero;

        m_cameraTransform.localRotation = Quaternion.Euler(Vector3.zero);

        m_cameraTransform.localScale = Vector3.one;
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        // Unregistering on destroy keeps a later reset event from reaching a destroyed component.
        UnRegisterAllMessage();
    }
}
