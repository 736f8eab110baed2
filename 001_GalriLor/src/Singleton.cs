/*
 * Lazily creates one instance per type argument. The outer check skips the lock once the instance
 * exists, and the inner check stops two threads that both saw null from each building one.
 */
namespace GalriLor{
	/// <summary>
	//线程安全，双检测的单例的实现
	/// </summary>
	public class Singleton<T> where T : new()
	{
	    private static T _instance;

	    private static readonly object _lockHelper=new object();

	    public static T Instance
	    {
	        get
	        {
	            if (_instance == null)
	            {
	                lock (_lockHelper)
	                {
	                    _instance = (_instance==null)?new T():_instance;
	                }
	            }
	            return _instance;
	        }
	    }
	}

}
