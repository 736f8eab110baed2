using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A DeviceTrackerBehaviour is the main entry point for Device Pose tracking.
    /// </summary>
    public class DeviceTrackerBehaviour : DeviceTrackerAbstractBehaviour
    {
    }
}
