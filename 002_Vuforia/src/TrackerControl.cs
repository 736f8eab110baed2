/*
 * Starts the Vuforia ObjectTracker when this component starts, and Stop stops it. Each acts only
 * when Vuforia is enabled, a tracker exists and it is not already in the requested state.
 */
using UnityEngine;
using Vuforia;
/// <summary>
/// 追踪器的开结
/// </summary>
public class TrackerControl : MonoBehaviour {
    
    void Start () {
        if (VuforiaRuntimeUtilities.IsVuforiaEnabled()) {
            ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            if (tracker != null && !tracker.IsActive) {
                tracker.Start();
            }
        }
    }
    
    void Update () {
	
	}

    public void Stop()
    {
        if (VuforiaRuntimeUtilities.IsVuforiaEnabled())
        {
            ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            if (tracker != null && tracker.IsActive)
            {
                tracker.Stop();
            }
        }
    }
}
