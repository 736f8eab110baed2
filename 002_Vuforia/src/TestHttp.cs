/*
 * Shows the first available device camera on this object's renderer, requesting 400x300 at 12
 * frames per second, and stops it when the object is destroyed. The test coroutine posts a
 * two-field login form and logs either the error or the reply text.
 */
using UnityEngine;
using System.Collections;
using GalriLor;

public class TestHttp : MonoBehaviour 
{
    WebCamTexture webCam;

    private string deviceName = null;

    string url = "http://203.0.113.10/php/login.php/";

	// Use this for initialization
	void Start () 
    {
        Debug.Log("ni hao, test add debug!!!!!!");

        WebCamDevice[] devices = WebCamTexture.devices;

        // With no camera present, the name stays null when the texture is created.
        if (devices.Length > 0)
        {
            deviceName = devices[0].name;
        }

        webCam = new WebCamTexture(deviceName, 400, 300, 12);
        //将摄像头摄到的画面显示在Quad的Webcame上   
        GetComponent<Renderer>().material.mainTexture = webCam;
        //开始摄像   
        webCam.Play();
	}

    IEnumerator test()
    {
        // WWWForm 主要为我们的网页模拟生成登录表单

        WWWForm form = new WWWForm();
        // 向 form 表单添加文字信息

        form.AddField("user", "test");
        form.AddField("pwd", "123");
        // 提交表单和网页地址给 WWW， 提交之后阻塞等待网页反馈信息

        WWW getData = new WWW(url, form);
        // Yielding the WWW resumes the coroutine once the request finishes, so error and text are
        // ready below.
        yield return getData  ;
        // 假如有错误信息，输出错误信息

        if (getData.error != null)
        {
            Debug.Log(getData.error);
        }
        else
        {
            Debug.Log(">>>>>>>>>>>>>>>>>>>" + getData.text);
        }
    }

	// Update is called once per frame
	void Update () 
    {
	}

    void OnDestroy()
    {
        // Frees the device camera.
        if (webCam != null)
            webCam.Stop();
    }
}
