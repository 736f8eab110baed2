/*
 * Shows or hides an image target's child renderers and colliders as Vuforia reports tracking
 * changes. Start registers this handler with the TrackableBehaviour on the same object. It also
 * records the object, and each direct child whose tag matches GlobalData's model tag, with
 * BreakCard under the trackable's name. A detected, tracked or extended-tracked status turns the
 * components on, unless GlobalMark.IsBreakCard is set. Any other status, or a call to
 * ExecBreakCard, turns them off.
 */
using UnityEngine;
using GalriLor;

namespace Vuforia
{
    /// <summary>
    /// A custom handler that implements the ITrackableEventHandler interface.
    /// </summary>
    public class DefaultTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
    {
        #region PRIVATE_MEMBER_VARIABLES
 
        private TrackableBehaviour mTrackableBehaviour;

        #endregion // PRIVATE_MEMBER_VARIABLES



        #region UNTIY_MONOBEHAVIOUR_METHODS
    
        void Start()
        {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }

            Singleton<BreakCard>.Instance.AddImageTarget(mTrackableBehaviour.TrackableName, gameObject);
            // Enumerating a Transform yields only its direct children, so tagged objects nested
            // deeper are not recorded.
            foreach (Transform t in transform)
            {
                if (t.tag == Singleton<GlobalData>.Instance.ImagetTargetModelTag)
                {
                    Singleton<BreakCard>.Instance.AddGameObjInfo(mTrackableBehaviour.TrackableName, t.gameObject);
                }
            }
        }
        #endregion // UNTIY_MONOBEHAVIOUR_METHODS



        #region PUBLIC_METHODS
        /// <summary>
        /// Implementation of the ITrackableEventHandler function called when the
        /// tracking state changes.
        /// </summary>
        public void OnTrackableStateChanged(
                            TrackableBehaviour.Status previousStatus,
                            TrackableBehaviour.Status newStatus)
        {
            // For example, a change to NOT_FOUND, or to any status other than these three, takes
            // the lost path and hides the components.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
            {
                OnTrackingFound();
            }
            else
            {
                OnTrackingLost();
            }
        }

        public string GetTrackableName()
        {
            return mTrackableBehaviour.TrackableName;
        }

        /// <summary>
        /// 执行断卡操作
        /// </summary>
        public void ExecBreakCard()
        {
            // Hides the components whatever the current tracking status is. While
            // GlobalMark.IsBreakCard is true, a later found event returns early, so they stay
            // hidden.
            OnTrackingLost();
        }

        #endregion // PUBLIC_METHODS



        #region PRIVATE_METHODS
        private void OnTrackingFound()
        {
            // With the flag set, found events change nothing, and the components keep whatever
            // enabled state they already had.
            if (Singleton<GlobalMark>.Instance.IsBreakCard)
            {
                return;
            }
            // Passing true includes inactive children, so components on inactive objects are
            // switched as well and are ready when those objects become active.
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Enable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = true;
            }

            // Enable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = true;
            }
        }


        private void OnTrackingLost()
        {
            Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

            // Disable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = false;
            }

            // Disable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = false;
            }
        }
        #endregion // PRIVATE_METHODS
    }
}
