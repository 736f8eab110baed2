using UnityEngine;
using UnityEngine.UI;

public class TestAddComponent : MonoBehaviour 
{
    public RawImage image;

    private ScanningQRCode m_scan;

	// Use this for initialization
	void Start () {
        // The scanner is attached to this same GameObject at runtime.
        m_scan = gameObject.AddComponent<ScanningQRCode>();
	}
	
	// Update is called once per frame
	void Update ()
    {

	}
}
