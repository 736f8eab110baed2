/*
 * Supplies the Android asset path into StreamingAssets inside the application jar. GetPhotoPath
 * resets the photo folder to the persistent data path each time it is read.
 */
using UnityEngine;

namespace GalriLor
{
    public static class Config
    {
        static string Winpath = "file://" + Application.dataPath + "/../AssetBundles/";

				static string Androidpath = "jar:file://" + Application.dataPath + "!/StreamingAssets/";

        static string PhotoPath = Application.dataPath + " / Screens";

        public static string GetPath {
            get { return Androidpath; }
        }

        public static string GetPhotoPath
        {
            get
            {
                PhotoPath = Application.persistentDataPath;
                return PhotoPath;
            }
        }
    }
}
