/*
 * After a one-second wait, switches the Vuforia camera to continuous autofocus when
 * AutofocusCamera is set. This happens at Start and again on each OnApplicationPause callback.
 */
using UnityEngine;
using Vuforia;
using System.Collections;

public class CameraAutoFocus : MonoBehaviour
{
    [Space(20)]
    public bool AutofocusCamera = true;

    public bool HideAndroidToolbar = true;

    
    void Start()
    {
        StartCoroutine(Autofocus());
    }
    
    IEnumerator Autofocus()
    {
        yield return new WaitForSeconds(1);
        if (AutofocusCamera)
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
       
    }
    
    void OnApplicationPause()
    {
        StartCoroutine(Autofocus());
       
    }
}
