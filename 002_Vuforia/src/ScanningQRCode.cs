/*
 * Reads QR codes from the device camera and checks them against a server. Start reads the device
 * ID, then OpenCamera asks for webcam permission, starts the first camera and works out a centered
 * crop that matches the on-screen scan box. Update samples that crop on one frame in 31, decodes
 * it with ZXing, and on a hit vibrates and pauses scanning. A code that passes CheckCode is posted
 * with the device ID in CheckQRCode. Every result is sent as a QRCodeUI_RefreshTip event, and the
 * error paths resume scanning after two seconds through DelayRefresh.
 */
using System.Threading;
using System;
using System.Collections;
using GalriLor;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using ZXing;
using ZXing.QrCode;


public class ScanningQRCode : MonoBehaviour
{
	private Text m_textRst;
	private Text m_textDeviceInfo;
	private String m_deviceID;

	public Image m_scanContent;
	public RawImage m_rawImageBg;
	Rect m_rawImageBgRect;
	Rect m_scanContentRect;
	private WebCamTexture m_camTexture;
	private Thread m_qrThread;
	private bool m_shouldEncoding;
	private string m_curQRScan;
	private bool m_isIntervalTime;  // 是否间隔中
	private int m_failCount;        // 识别次数  主要用于3次后转到客服界面

	// 颜色缓冲
	private Color32[] m_c;
	/// <summary>
	/// Crop rectangle in camera pixels: m_x and m_y are its lower-left corner and m_w and m_h its
	/// size, and every GetPixels and Decode call uses them.
	/// </summary>
	private int m_x;
	private int m_y;
	private int m_w;
	private int m_h;
	private string m_lastQRScanResult;
	/// <summary>
	/// Frame counter that spaces out decode attempts in Update.
	/// </summary>
	private int m_fpsCnt;

	/// <summary>
	/// Starts true and is cleared in Start, and OnQuit and OnApplicationQuit set it again.
	/// </summary>
	private bool m_isQuit = true;
	/// <summary>
	/// True only while the request in CheckQRCode is pending, and QRCodeUI's back button reads it
	/// through IsChecking.
	/// </summary>
	private bool m_isChecking = false;
	public bool IsChecking
	{
		get
		{
			return m_isChecking;
		}
	}

	//==================================Start==========================================
	void Start()
	{
		DealDeviceID();
		if (m_textDeviceInfo != null)
		{
			m_textDeviceInfo.text = m_deviceID;
		}
		m_shouldEncoding = false;
		m_isQuit = false;
		m_curQRScan = string.Empty;
		m_lastQRScanResult = string.Empty;
		m_isIntervalTime = false;
		StartCoroutine(OpenCamera());
	}

	public IEnumerator OpenCamera()
	{
		
		// Waits for the permission dialog; if permission is refused, no texture is created, m_c
		// stays null and Update never decodes.
		yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
		if (Application.HasUserAuthorization(UserAuthorization.WebCam))
		{
			WebCamDevice[] devices = WebCamTexture.devices;
			string cameraName = devices[0].name;
			// The 400x300 request is replaced below before playback starts, so 640 or 1280 by 720
			// is what is actually requested.
			m_camTexture = new WebCamTexture(cameraName, 400, 300, 15);
			int screenW = 0;
			if (Screen.width < 1280)
			{
				screenW = 640;
			}
			else
			{
				screenW = 1280;
			}

			m_camTexture.requestedHeight = 720;
			m_camTexture.requestedWidth = screenW;
			m_rawImageBg.texture = m_camTexture;
			m_rawImageBg.material.mainTexture = m_camTexture;

			// Starts playback here; Unity also calls OnEnable whenever the component is
			// re-enabled, which resumes a paused camera.
			OnEnable();

			if (m_rawImageBg != null && m_scanContent != null)
			{
				m_rawImageBgRect = m_rawImageBg.GetComponent<RectTransform>().rect;
				m_scanContentRect = m_scanContent.GetComponent<RectTransform>().rect;
				// The scan box's share of the preview is scaled to camera pixels: a 300-wide box
				// in a 600-wide preview on a 1280-wide texture gives m_w = 640 and m_x = (1280 -
				// 640) / 2 = 320, which centers the crop.
				m_w = (int)(m_scanContentRect.width / m_rawImageBgRect.width * m_camTexture.width);
				m_h = (int)(m_scanContentRect.height / m_rawImageBgRect.height * m_camTexture.height);
				m_x = (m_camTexture.width - m_w) / 2;
				m_y = (m_camTexture.height - m_h) / 2;
			}
			else
			{
				// Without a preview or a scan box, the whole frame is decoded.
				m_w = m_camTexture.width;
				m_h = m_camTexture.height;
				m_x = 0;
				m_y = 0;
			}
		}
	}

	//处理设备号
	private void DealDeviceID()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			// Calls getUUID on the current Android activity through JNI, and the result gets an
			// "AND:" prefix unless it is null or empty.
			m_deviceID = jo.Call<String>("getUUID");
		}
		if (m_deviceID != null && !m_deviceID.Equals(string.Empty))
		{
			m_deviceID = "AND:" + m_deviceID;
		}
	}

	public void SetRawImage(RawImage rawImageBg, Image scanContent)
	{
		// Null arguments keep the current references, so a caller may update only one of them.
		if (rawImageBg != null)
		{
			m_rawImageBg = rawImageBg;
		}
		if (scanContent != null)
		{
			m_scanContent = scanContent;
		}
	}

	public void SetText(Text t, Text tt)
	{
		if (t != null)
		{
			m_textRst = t;
		}
		if (tt != null)
		{
			m_textDeviceInfo = tt;
		}
	}

	void Update()
	{
		// Scanning stays paused from a hit until DelayRefresh ends the interval.
		if (m_isIntervalTime)
		{
			return;
		}
		if (m_fpsCnt < 30)
		{
			m_fpsCnt++;
			return;
		}
		m_fpsCnt = 0;
		// If the crop came out under 16 pixels on a side, for example because the texture size was
		// not yet known in OpenCamera, it is recomputed from the current texture size.
		if ((m_w < 16 || m_h < 16) && null != m_camTexture)
		{
			m_w = (int)(m_scanContentRect.width / m_rawImageBgRect.width * m_camTexture.width);
			m_h = (int)(m_scanContentRect.height / m_rawImageBgRect.height * m_camTexture.height);
			m_x = (m_camTexture.width - m_w) / 2;
			m_y = (m_camTexture.height - m_h) / 2;
		}
		// The crop is copied into a Color32 buffer, the pixel type passed to Decode, and only
		// while the camera is playing.
		if (null == m_c && null != m_camTexture && m_camTexture.isPlaying)
		{
			Color[] cs = m_camTexture.GetPixels(m_x, m_y, m_w, m_h);
			m_c = new Color32[cs.Length];
			for (int i = 0; i < cs.Length; i++)
			{
				m_c[i] = cs[i];
			}
		}


		if (m_c != null)
		{
			BarcodeReader reader = new BarcodeReader{
				AutoRotate = false,
				TryHarder = false
			};

			var result = reader.Decode(m_c, m_w, m_h);
			if (null != result && result.BarcodeFormat == BarcodeFormat.QR_CODE)
			{
				m_curQRScan = result.Text;
				Handheld.Vibrate();
				m_shouldEncoding = true;
				m_isIntervalTime = true;
			}
			// The buffer is cleared after every attempt, hit or miss, so the next cycle samples a
			// fresh frame.
			m_c = null;
		}

		// If the check fails, m_shouldEncoding stays set, but Update returns early during the
		// interval, so the same string is not checked again before DelayRefresh clears it.
		if (m_shouldEncoding)
		{
			m_lastQRScanResult = m_curQRScan;
			if (m_textRst != null)
			{
				m_textRst.text = m_lastQRScanResult;
			}
			if (CheckCode())
			{
				StartCoroutine(CheckQRCode());
				m_shouldEncoding = false;
			}
		}
	}

	//判断条件
	private bool CheckCode()
	{
		// Only 32-character strings starting with "lucky" pass; Length is tested first, so
		// Substring never runs on a string shorter than 5.
		if (m_lastQRScanResult.Length != 32 || m_lastQRScanResult.Substring(0, 5) != "lucky")
		{
			SendMeaasageToUI(GlobalString.InvalidStr, true, 1);
			return false;
		}
		return true;
	}

	IEnumerator GetColor32()
	{
		yield return new WaitForEndOfFrame();
		if (m_c != null)
		{
			m_c = null;
		}
		if (m_c == null)
		{
			Color[] cs = m_camTexture.GetPixels(m_x, m_y, m_w, m_h);
			m_c = new Color32[cs.Length];
			for (int i = 0; i < cs.Length; i++)
			{
				m_c[i] = cs[i];
			}
		}
	}

	private void OnEnable()
	{
		if (m_camTexture != null)
		{
			m_camTexture.Play();
			m_rawImageBg.uvRect = new Rect(0f, 0f, 1f, 1f);
		}
	}

	/// <summary>
	/// Pauses instead of stopping, so the next enable resumes the same texture.
	/// </summary>
	private void OnDisable()
	{
		DebugEx.Log("QRCode OnDisable call");
		if (m_camTexture != null)
		{
			m_camTexture.Pause();
		}
	}

	private void OnApplicationQuit()
	{
		m_isQuit = true;
		OnDestroy();
	}

	/// <summary>
	/// Shared teardown for OnQuit, OnApplicationQuit and Unity's destroy callback; it can run more
	/// than once, and the null checks make repeat calls do nothing.
	/// </summary>
	private void OnDestroy()
	{
		DebugEx.Log("QRCode OnDestroy call");
		if (m_qrThread != null)
		{
			m_qrThread.Abort();
			m_qrThread = null;
		}
		if (m_camTexture != null)
		{
			m_camTexture.Stop();
			m_camTexture = null;
		}
	}

	private void DecodeQR()
	{
		BarcodeReader reader = new BarcodeReader{
			AutoRotate = false,
			TryHarder = false
		};
		while (true)
		{
			if (m_isQuit)
			{
				break;
			}
			try
			{
				if (m_c != null)
				{
					var result = reader.Decode(m_c, m_w, m_h);
					if (null != result && result.BarcodeFormat == BarcodeFormat.QR_CODE)
					{
						m_curQRScan = result.Text;
						Handheld.Vibrate();
						m_shouldEncoding = true;
					}
					Thread.Sleep(200);
					m_c = null;
				}
			}
			catch { }
		}
	}

	private static Color32[] Encode(string textForEncoding, int width, int height)
	{
		var writer = new BarcodeWriter
		{
			Format = BarcodeFormat.QR_CODE,
			Options = new QrCodeEncodingOptions
			{
				Height = height,
				Width = width
			}
		};
		return writer.Write(textForEncoding);
	}

	public void OnQuit()
	{
		m_isQuit = true;
		OnDestroy();
	}

	//校验二维码                      
	IEnumerator CheckQRCode()
	{
		m_isChecking = true;

		string url = Singleton<GlobalData>.Instance.ServerAddr;
		WWWForm form = new WWWForm();
		form.AddField("imei", m_deviceID);
		form.AddField("key", m_lastQRScanResult);

		// wwww发送请求
		WWW getData = new WWW(url, form);
		yield return getData;

		if (getData.error != null)
		{
			SendMeaasageToUI(GlobalString.TimeOutStr, true, 0);
			Debug.Log(getData.error);
		}
		else
		{
			int result = 0;
			// A reply that is not an integer becomes 0, which falls into the invalid branch.
			if (int.TryParse(getData.text, out result))
			{
				//eg   result 入参       最小值:1  最大值:3

				//result 出参
				//1  <=  result <= 最大值   成功
				//result > 最大值+1        失败
				//其他情况                 无效
			}
			else
			{
				result = 0;
			}
			// With QrCodeActivecount = 3, replies 1 to 3 succeed, 4 or more show FailStr, and 0 or
			// less show InvalidStr.
			if (result >= 1 && result <= Singleton<GlobalData>.Instance.QrCodeActivecount)
			{
				//成功
				string str = string.Format(GlobalString.SuccessStr, result, Singleton<GlobalData>.Instance.QrCodeActivecount);
				// No delay is requested here, so scanning stays paused while ChangeScene runs.
				SendMeaasageToUI(str);
				//记录状态开启
				Singleton<GameDataManager>.Instance.GetActiveData().AddActive("Universe-SolarSystem");
				//延迟一会 进入场景
				StartCoroutine(ChangeScene());
			}
			else if (result >= Singleton<GlobalData>.Instance.QrCodeActivecount + 1)
			{
				//失败
				SendMeaasageToUI(GlobalString.FailStr, true, 1);
			}
			else
			{
				//其他情况   解析二维码乱码
				SendMeaasageToUI(GlobalString.InvalidStr, true, 1);
			}
		}
		// Cleared after every branch, including a network error, so the back button works again.
		m_isChecking = false;
	}

	IEnumerator ChangeScene()
	{
		// The camera is released before the half-second wait, and then the jump event is sent.
		OnQuit();
		yield return new WaitForSeconds(0.5f);
		Singleton<EventCenter>.Instance.SendEvent("QRCodeUI_JumpLoadingUI", null);
	}

	//发送消息到QRCodeUI界面
	private void SendMeaasageToUI(string str, bool needCalTime = false, int param = 0)
	{
		bool needRefresh = true;
		// Only calls with a non-zero param count as failures, so timeouts never count; from the
		// third failure on, the tip becomes KefuStr and the scan prompt is not restored after the
		// delay.
		if (param != 0)
		{
			m_failCount++;
			if (m_failCount >= 3)
			{
				str = GlobalString.KefuStr;
				needRefresh = false;
			}
		}
		Singleton<EventCenter>.Instance.SendEvent("QRCodeUI_RefreshTip", this, str);
		if (needCalTime)
		{
			StartCoroutine(DelayRefresh(2.0f, needRefresh));
		}
	}

	//设置时间间隔
	IEnumerator DelayRefresh(float time, bool needRefresh = true)
	{
		// Whatever needRefresh is, the interval and the pending result are cleared after the wait,
		// so scanning resumes.
		yield return new WaitForSeconds(time);
		if (needRefresh)
		{
			SendMeaasageToUI(GlobalString.ScanStr);
		}
		m_isIntervalTime = false;
		m_shouldEncoding = false;
		m_curQRScan = string.Empty;
	}

	IEnumerator Quit()
	{
		yield return new WaitForSeconds(5.0f);
		OnQuit();
		Singleton<UIManager>.Instance.RemoveUI<QRCodeUI>();
		Singleton<UIManager>.Instance.AddUI<StartUI>();
	}
}
