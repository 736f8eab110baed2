using UnityEngine;

/// <summary>
/// Each lifecycle callback logs once, so the order in which they fire can be watched.
/// </summary>
public class TestAPI : MonoBase 
{
    void Awake()
    {
        Debug.Log("--> Awake!!!!!");
    }

    void OnEnable()
    {
        Debug.Log("--> OnEnable!!!!!");
    }


	// Use this for initialization
	void Start () 
    {
        Debug.Log("--> Start!!!!!");
	}

    void OnDisable()
    {
        Debug.Log("--> OnDisable!!!!!");
    }

    void OnDestroy()
    {
        Debug.Log("--> OnDestroy!!!!!");
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
