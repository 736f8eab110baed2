using UnityEngine;

namespace GalriLor
{
     /// <summary>
     /// A component singleton. It uses a scene instance when one exists, and otherwise creates one
     /// on a new GameObject.
     /// </summary>
     public class UnitySingleton<T> :MonoBehaviour where T : Component
     {
         private static T _instance;

         public static T Instance
         {
             get
             {
                 if (_instance == null)
                 {

                     _instance = FindObjectOfType(typeof(T)) as T;

                     if (_instance == null)
                     {
                         GameObject obj = new GameObject();

                         _instance = (T)obj.AddComponent(typeof(T));
                     }
                 }

                 return _instance;
             }

         }

         public virtual void Awake()
         {

             // Runs before the duplicate check, so even an object that is about to be destroyed is
             // marked to survive scene loads.
             DontDestroyOnLoad(gameObject);

             if (_instance == null)
             {
                 _instance = this as T;
             }
             else if (_instance != this)
             {
                 // A second instance destroys its whole GameObject, not only this component. The
                 // scene instance that Instance found before its Awake is not a second one.
                 Destroy(gameObject);
             }
         }
     }
}
