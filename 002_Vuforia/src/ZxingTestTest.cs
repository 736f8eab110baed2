/*
 * Reads QR codes from the device camera. The camera feed is shown on two raw images, the second
 * cropped to its centre. Update captures a screen region into the shared pixel array c whenever it
 * is empty, and a background thread decodes that array with ZXing. A decoded QR text goes into
 * LastResult with shouldEncodeNow set, and Update then shows it and re-encodes it as a QR image in
 * the encoded texture. The two threads hand off through plain fields: c being null means the
 * thread is ready for a new frame.
 */
using UnityEngine;
using ZXing;
using System.Threading;
using UnityEngine.UI;
using System.Collections;

public class ZxingTestTest : MonoBehaviour
{
    public RawImage m_test;

    public Texture2D encoded;

    public RawImage camsx;

    public Text Rstext;

    private int sw;

    private int sh;



    #region 設定(Inspecterから)



    static public string driverID;

    #endregion



    #region スレッド系
    #region Private Memebr

    /// <summary>
    /// Webカメラ情報
    /// </summary>
    private WebCamTexture camTexture;

    private WebCamTexture camTexture1;

    /// <summary>
    /// QRデコードスレッド
    /// </summary>
    private Thread qrThread;

    private Color32[] c;
    private Color[] cs;


    private int cw;
    private int ch;
    private Rect screenRect;
    #endregion
    #region Public Members

    private bool isQuit;
    /// <summary>
    /// 最新のQRデコード結果
    /// </summary>
    public string LastResult;

    private string QRscan;

    private bool shouldEncodeNow;

    private float offsetX = 0;

    private float offsetY = 0;

    private float offsetW = 0;

    private float offsetH = 0;
    #endregion

    #endregion

    bool flag = true;

    #region MonoBehaviour methods


    void OnGUI()
    {
        GUI.Label(screenRect, driverID);
    }

    void OnEnable()
    {
        // camTexture is created in Start, after Unity's first OnEnable call, so Start calls this
        // again to begin playback; later enables resume a paused camera.
        if (camTexture != null)
        {
            camTexture.Play();
            cw = camTexture.width;
            ch = camTexture.height;
        }
    }

    void OnDisable()
    {
        if (camTexture != null)
        {
            camTexture.Pause();
        }
    }

    void OnDestroy()
    {
        qrThread.Abort();
        camTexture.Stop();
    }

    void OnApplicationQuit()
    {
        // Lets the decode thread leave its loop when the app quits.
        isQuit = true;
    }

    void Start()
    {
        driverID = SystemInfo.deviceUniqueIdentifier;
        encoded = new Texture2D(256, 256);
        LastResult = "www.baidu.com";
        shouldEncodeNow = false;
        screenRect = new Rect(0, 0, Screen.width, Screen.height);

        camTexture = new WebCamTexture();
        m_test.texture = camTexture;

        m_test.material.mainTexture = camTexture;

        camsx.texture = m_test.texture;

        camsx.material.mainTexture = m_test.material.mainTexture;

        Debug.Log("1---" + camsx.GetComponent<RectTransform>().rect);
        Debug.Log("2---" + m_test.GetComponent<RectTransform>().rect);

        Rect r1 = camsx.GetComponent<RectTransform>().rect;
        Rect r2 = m_test.GetComponent<RectTransform>().rect;

        // Crops camsx to the middle of the feed: with m_test 800 wide and camsx 400 wide, offsetX
        // = (400 - 200) / 800 = 0.25 and offsetW = 0.5, so the centre half is shown.
        offsetX = ((r2.width * 0.5f - r1.width * 0.5f) / r2.width);
        offsetY = ((r2.height * 0.5f - r1.height * 0.5f) / r2.height);

        offsetW = 1f - offsetX * 2;
        offsetH = 1f - offsetY * 2;

        camsx.uvRect = new Rect(offsetX, offsetY, offsetW, offsetH);

        OnEnable();


        qrThread = new Thread(DecodeQR);
        qrThread.Start();

        if(camTexture == camTexture1)
        {
            Debug.Log("xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx");
        }
    }

    void Update()
    {
        Debug.Log("  ddddd "+camsx.texture +"  " + m_test.texture);

        if (c == null && camTexture.isPlaying && camsx.texture != null)
        {
            Rect r1 = camsx.GetComponent<RectTransform>().rect;
            // Scales the panel size from a 1280x720 layout to the screen: a 400x300 panel on
            // 1920x1080 captures 600x450 pixels.
            int rw = (int)((r1.width / 1280f) * Screen.width);
            int rh = (int)((r1.height / 720f) * Screen.height);
            if (flag)
            {
                StartCoroutine(CaptureFrame(rw, rh));
            }
        }

        Rstext.text = LastResult;

        camsx.enabled = false;
        camsx.enabled = true;

        var result = LastResult;

        if (shouldEncodeNow && result != null)
        {
            // Encode is asked for pixels of the same size as encoded, which is what SetPixels32
            // expects.
            Color32[] pixels = Encode(result, encoded.width, encoded.height);

            encoded.SetPixels32(pixels);
            encoded.Apply();
            shouldEncodeNow = false;

            // QRscan remembers the last reported text, so the success log fires once per new code
            // and not on every repeat decode.
            if (QRscan != LastResult)
            {
                QRscan = LastResult;
                Debug.Log("识别成功了！！！！！！");
            }
        }
    }

    IEnumerator CaptureFrame(int w, int h)
    {
        // ReadPixels reads the screen, so the coroutine waits for the end of the frame, when
        // rendering is done. The region starts at 30% of screen width and 20% of screen height.
        yield return new WaitForEndOfFrame();
        Texture2D frame = new Texture2D(w, h);
        Debug.Log(" ---------  " + Screen.width + "," + Screen.height);

        frame.ReadPixels(new Rect(Screen.width * 0.3f, Screen.height * 0.2f, w, h), 0, 0, false);


        frame.Apply();

        // The size is set before the frame, which the decode thread takes as soon as c is set.
        cw = w;
        ch = h;

        c = frame.GetPixels32();
        Destroy(frame);
    }

    private void DecodeQR()
    {
        var barcodeReader = new BarcodeReader
        {
            AutoRotate = false,
            TryHarder = false
        };


        while (true)
        {
            if (isQuit)
                break;

            // decode the current frame
            try
            {
                if (c != null)
                {
                    Debug.Log(c.Length);
                    var result = barcodeReader.Decode(c, cw, ch);
                    if (result != null)
                    {
                        Debug.Log("ccccccccccccccccc : " + result.BarcodeFormat);

                        // Other barcode formats are decoded but ignored.
                        if(result.BarcodeFormat == ZXing.BarcodeFormat.QR_CODE)
                        {
                            LastResult = result.Text;
                            shouldEncodeNow = true;

                            Debug.Log(">>>>>>>>>>>>>>>111111111111111");
                        }
                    }

                    // The pause before clearing c limits decoding to at most about five frames per
                    // second, since Update only captures a new frame once c is null.
                    Thread.Sleep(200);
                    c = null;
                }
            }
            catch
            {
                // ignore errors, try again with a new frame
                c = null;
            }
        }
    }

    private static Color32[] Encode(string textForEncoding, int width, int height)
    {
        var writer = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new ZXing.QrCode.QrCodeEncodingOptions
            {
                Height = height,
                Width = width
            }
        };
        return writer.Write(textForEncoding);
    }
    #endregion


   

    private WebCamTexture ImageToColor32(RawImage img)
    {
        // Returns null for a missing image; otherwise the result is the image's texture cast to
        // WebCamTexture, and that cast throws if it is another texture type.
        if (img == null)
        {
            return null;
        }

        Rect r = img.GetComponent<RectTransform>().rect;

        int w = (int)r.width;
        int h = (int)r.height;

        Texture2D t = new Texture2D(w, h);

        Color32[] s = (img.mainTexture as Texture2D).GetPixels32();

        WebCamTexture temp = new WebCamTexture();

        temp.width = (int)r.width;

        temp.height = (int)r.height;

        temp = (WebCamTexture)img.texture;

        return temp;
    }

}
