/*
 * Gives lazy global access to the scene's DigitalEyewearBehaviour through Instance, which searches
 * the scene on first use and caches the result in a static field.
 */
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A DigitalEyewearBehaviour is the main entry point for the DigitalEyewear functionality.
    /// </summary>
    public class DigitalEyewearBehaviour : DigitalEyewearAbstractBehaviour
    {
        #region PROPERTIES

        public static DigitalEyewearBehaviour Instance
        {
            get
            {
                // Unity's null check is also true for a destroyed object, so a destroyed instance,
                // or none at all, causes a fresh search on every access.
                if (mDigitalEyewearBehaviour == null)
                {
                    mDigitalEyewearBehaviour = FindObjectOfType<DigitalEyewearBehaviour>();
                }

                return mDigitalEyewearBehaviour;
            }
        }

        #endregion // PROPERTIES


        #region PRIVATE_MEMBERS

        private static DigitalEyewearBehaviour mDigitalEyewearBehaviour = null;

        #endregion // PRIVATE_MEMBERS
    }
}
