// Stand-in for the Vuforia AR SDK: trackables and their handlers, the object tracker, the camera
// device, and the abstract behaviours that the app's Vuforia scripts derive from. No card is
// recognised by a camera here: ReportStatus is the one stand-in member by which the device reports
// a card's new tracking status.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND = -1, UNKNOWN, UNDEFINED, DETECTED, TRACKED, EXTENDED_TRACKED }

        /// <summary>The card's name in the data set.</summary>
        public string TrackableName = string.Empty;

        private readonly List<ITrackableEventHandler> m_handlers = new List<ITrackableEventHandler>();
        private Status m_status = Status.NOT_FOUND;

        public void RegisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
        {
            m_handlers.Add(trackableEventHandler);
        }

        /// <summary>The device's report of the card's tracking status, handed to every handler.</summary>
        public void ReportStatus(Status newStatus)
        {
            Status previous = m_status;
            m_status = newStatus;
            foreach (ITrackableEventHandler handler in m_handlers.ToArray())
                handler.OnTrackableStateChanged(previous, newStatus);
        }
    }

    public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }

    public abstract class CloudRecoAbstractBehaviour : MonoBehaviour { }

    public abstract class CylinderTargetAbstractBehaviour : TrackableBehaviour { }

    public abstract class DeviceTrackerAbstractBehaviour : MonoBehaviour { }

    public abstract class DigitalEyewearAbstractBehaviour : MonoBehaviour { }

    public abstract class Tracker
    {
        public bool IsActive { get; protected set; }

        public abstract bool Start();

        public abstract void Stop();
    }

    public class ObjectTracker : Tracker
    {
        public override bool Start()
        {
            IsActive = true;
            return true;
        }

        public override void Stop()
        {
            IsActive = false;
        }
    }

    public class TrackerManager
    {
        private static TrackerManager s_instance;
        private readonly ObjectTracker m_objectTracker = new ObjectTracker();

        public static TrackerManager Instance { get { return s_instance ?? (s_instance = new TrackerManager()); } }

        public T GetTracker<T>() where T : Tracker
        {
            return m_objectTracker as T;
        }
    }

    public static class VuforiaRuntimeUtilities
    {
        public static bool IsVuforiaEnabled()
        {
            return true;
        }
    }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

        private static CameraDevice s_instance;

        public static CameraDevice Instance { get { return s_instance ?? (s_instance = new CameraDevice()); } }

        /// <summary>The mode the camera focuses in.</summary>
        public FocusMode CurrentFocusMode { get; private set; }

        public bool SetFocusMode(FocusMode mode)
        {
            CurrentFocusMode = mode;
            return true;
        }
    }
}
