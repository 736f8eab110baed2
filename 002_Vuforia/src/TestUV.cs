/*
 * Test component with a centred 200x100 rectangle, a handler that resets the local transform when
 * an event carries 1, and a click that attaches another TestAPI each time.
 */
using UnityEngine;
using GalriLor;

public class TestUV : MonoBehaviour {

	// Use this for initialization
    Rect rect;

    bool flag = false;

	void Start () 
    {
        // Centres the rectangle: on a 1920x1080 screen it starts at (860, 490).
        rect = new Rect(Screen.width * 0.5f  - 100, Screen.height*0.5f - 50, 200, 100);
     
	}

    void ceshixiangji(EventMessage evt)
    {
        Debug.Log("xxxxxxxxxxxxxxxxxxxx");
        int s = evt.GetContent<int>();
        if (s == 1)
        {
            this.transform.localPosition = Vector3.zero;
            this.transform.localEulerAngles = Vector3.zero;
            this.transform.localScale = Vector3.one;
            flag = true;
        }
        else
        {
            flag = false;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
     }

    public void OnClick()
    {
        Debug.Log("it is big button!!1");
        this.transform.gameObject.AddComponent<TestAPI>();
    }
}
