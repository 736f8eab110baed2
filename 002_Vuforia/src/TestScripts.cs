/*
 * Toggles the main camera's field of view between 36 and 40 degrees on each button click and logs
 * the new value with the aspect ratio.
 */
using UnityEngine;

public class TestScripts : MonoBehaviour {

    public GameObject obj;

    private bool flag = true;

	// Use this for initialization
	void Start () 
    {
    
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnBtnClick()
    {
        // flag starts true, so the first click sets 36.
        flag = !flag;

        if(flag)
        {
            Camera.main.fieldOfView = 40;
            Debug.Log("view : " + Camera.main.fieldOfView + "aspect : " + Camera.main.aspect);
        }
        else
        {
            Camera.main.fieldOfView = 36;
            Debug.Log("view : " + Camera.main.fieldOfView + "aspect : " + Camera.main.aspect);
        }
    }
}
