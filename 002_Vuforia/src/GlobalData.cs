/*
 * Singleton holding app-wide settings and per-session state. Init must run first: it starts a
 * background fetch of network time, loads the baike and star-button sprite atlases from Resources,
 * and builds the baike name table. CurStarName, set by BreakCard when a card is broken out,
 * selects the baike sprite and the audio group. GetStarBtnSprite takes its name as an argument
 * instead. TimeStamp prefers the network time and otherwise falls back to the local clock.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GalriLor;
using LitJson;

public class GlobalData : Singleton<GlobalData>
{
    private string m_serverAddr = "http://res1.arcards.example/arCheck/checkkey.php";

    private const int m_qrCodeActiveCount = 5;

    private float m_imageTargetScale = 512.0f;

    private string m_imageTargetModelTag = "TrackableObj";

    private string m_robootTag = "RobootTag";

    private Dictionary<string, string> m_baikeData = null;

    private readonly string m_SpriteScriptObjectPath = "UI/BaikeAtlas";

    private readonly string m_spriteStarBtnPath = "UI/StarBtnAtlas";

    // baike sprite obj
    private SpriteScriptableObject m_spriteScriptObject = null;

    // start sprite btn obj
    private SpriteScriptableObject m_spriteStarBtn = null;

    /// <summary>
    /// Empty until BreakCard sets it from the tracked target's name.
    /// </summary>
    string m_curStarName = string.Empty;

    bool m_isShowIosTip = false;

    long m_delayStamp = 0;

    /// <summary>
    /// Zero means no value yet. GetNetTime fills it, or the TimeStamp getter fills it from the
    /// local clock.
    /// </summary>
    long m_timeStamp = 0;

    public string ServerAddr{get{return m_serverAddr;}}

    public int QrCodeActivecount { get { return m_qrCodeActiveCount; } }

    public float ImageTargetScale{ get { return m_imageTargetScale; } }

    public string ImagetTargetModelTag { get { return m_imageTargetModelTag; } }

    public string RobootTag { get { return m_robootTag; } }

    public Dictionary<string, string> BaikeData { get { return m_baikeData; } }

    public SpriteScriptableObject SpriteScriptObject { get { return m_spriteScriptObject; } }

    public SpriteScriptableObject SpriteStarBtn { get { return m_spriteStarBtn; } }

    public string CurStarName { get { return m_curStarName; } set { m_curStarName = value; } }

    public bool IsShowIosTip { get { return m_isShowIosTip; } set { m_isShowIosTip = value; } }

    /// <summary>
    /// Recomputed on every read from a fixed calendar date passed to TimeUtils.DateTimeToUnix.
    /// </summary>
    public long DelayStamp { get { return TimeUtils.DateTimeToUnix(2016, 9, 25); } }

    public long TimeStamp
    {
        get {

            // If no network value has been stored, the first read caches the local clock. A later
            // successful fetch overwrites it, and a parse failure resets it to 0, so the next read
            // takes the local clock again.
            if(m_timeStamp == 0)
            {
                m_timeStamp = TimeUtils.DateTimeToUnix(DateTime.Now);
            }

            return m_timeStamp; 
        }
    } 

    /// <summary>
    /// Parses the reply as JSON. Only when the request finished without error and the reply
    /// contains result.timestamp is that value stored.
    /// </summary>
    IEnumerator GetNetTime()
    {
        string url = "http://api.k780.com:88/?app=life.time&appkey=YOUR_APP_KEY&sign=YOUR_SIGN&format=json";

        WWW www = new WWW(url);

        yield return www;

        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            JsonData js = JsonMapper.ToObject(www.text);

            if(js.ContainsKey("result") && js["result"].ContainsKey("timestamp"))
            {
                try
                {
                    m_timeStamp = long.Parse(js["result"]["timestamp"].ToString());
                }
                catch
                {
                    m_timeStamp = 0;
                }
            }
        }

        // Passes this object to EnumeratorManager.StopAllCoroutines when the fetch ends, whatever
        // the outcome. It is the same owner given when Init started the coroutine.
        EnumeratorManager.Instance.StopAllCoroutines(this);
    }

    /// <summary>
    /// Must run before GetBaikeSprite or GetStarBtnSprite, since m_baikeData stays null until this
    /// builds it. The time fetch continues in the background, so TimeStamp may be read before it
    /// completes.
    /// </summary>
    public void Init()
    {
        EnumeratorManager.Instance.StartCoroutine(GetNetTime(),this);

        // init baike
        m_spriteScriptObject = Resources.Load<SpriteScriptableObject>(m_SpriteScriptObjectPath);
        // Each atlas gets Init only if Resources.Load found it; a missing asset leaves its field
        // null.
        if(m_spriteScriptObject != null)
            m_spriteScriptObject.Init();

        // init star btn
        m_spriteStarBtn = Resources.Load<SpriteScriptableObject>(m_spriteStarBtnPath);

        if(m_spriteStarBtn != null)
            m_spriteStarBtn.Init();

        InitBaikeData();
    }

    /// <summary>
    /// Maps the ten star names to their baike atlas keys; here each key equals its name.
    /// CurStarName must match this capitalisation exactly. Each Init call replaces any earlier
    /// table.
    /// </summary>
    private void InitBaikeData()
    {
        m_baikeData = new Dictionary<string, string>();

        m_baikeData.Add("Earth", "Earth");
        m_baikeData.Add("Jupiter", "Jupiter");
        m_baikeData.Add("Mars", "Mars");
        m_baikeData.Add("Mercury", "Mercury");
        m_baikeData.Add("Moon", "Moon");
        m_baikeData.Add("Neptune", "Neptune");
        m_baikeData.Add("Saturn", "Saturn");
        m_baikeData.Add("Sun", "Sun");
        m_baikeData.Add("Uranus", "Uranus");
        m_baikeData.Add("Venus", "Venus");
    }

    public Sprite GetBaikeSprite()
    {
        Sprite sprite = null;

        // The lookup is case-sensitive, unlike GetAudioGroup and GetStarBtnSprite, which
        // upper-case the name first. An unknown or empty name returns null.
        if(m_baikeData.ContainsKey(m_curStarName))
            {
            sprite = m_spriteScriptObject.nameSpriteDir[m_baikeData[m_curStarName]];
        }

        return sprite;
    }

    /// <summary>
    /// Case-insensitive on name; isEnglish picks the -en or -cn atlas entry. For example, "mars"
    /// with isEnglish false reads "Mars-cn". Any other name returns null.
    /// </summary>
    public Sprite GetStarBtnSprite(string name, bool isEnglish)
    {
        Sprite sprite = null;

        switch(name.ToUpper())
        {
            case "EARTH":

                if (isEnglish)
                    sprite = m_spriteStarBtn.nameSpriteDir["Earth-en"];
                else
                    sprite = m_spriteStarBtn.nameSpriteDir["Earth-cn"];
            break;
            case "JUPITER":
                
                if (isEnglish)
                    sprite = m_spriteStarBtn.nameSpriteDir["Jupiter-en"];
                else
                    sprite = m_spriteStarBtn.nameSpriteDir["Jupiter-cn"];
            break;
            case "MARS":
                
                if (isEnglish)
                    sprite = m_spriteStarBtn.nameSpriteDir["Mars-en"];
                else
                    sprite = m_spriteStarBtn.nameSpriteDir["Mars-cn"];
            break;
            case "MERCURY":
                
                if (isEnglish)
                    sprite = m_spriteStarBtn.nameSpriteDir["Mercury-en"];
                else
                    sprite = m_spriteStarBtn.nameSpriteDir["Mercury-cn"];
            break;
            case "MOON":
                
                if (isEnglish)
                    sprite = m_spriteStarBtn.nameSpriteDir["Moon-en"];
                else
                    sprite = m_spriteStarBtn.nameSpriteDir["Moon-cn"];
            break;
            case "NEPTUNE":
                
                if (isEnglish)
                    sprite = m_spriteStarBtn.nameSpriteDir["Neptune-en"];
                else
                    sprite = m_spriteStarBtn.nameSpriteDir["Neptune-cn"];
            break;
            case "SATURN":
               
                if (isEnglish)
                    sprite = m_spriteStarBtn.nameSpriteDir["Saturn-en"];
                else
                    sprite = m_spriteStarBtn.nameSpriteDir["Saturn-cn"];
            break;
            case "SUN":
               
                if (isEnglish)
                    sprite = m_spriteStarBtn.nameSpriteDir["Sun-en"];
                else
                    sprite = m_spriteStarBtn.nameSpriteDir["Sun-cn"];
            break;
            case "URANUS":
                
                if (isEnglish)
                    sprite = m_spriteStarBtn.nameSpriteDir["Uranus-en"];
                else
                    sprite = m_spriteStarBtn.nameSpriteDir["Uranus-cn"];
            break;
            case "VENUS":
               
                if (isEnglish)
                    sprite = m_spriteStarBtn.nameSpriteDir["Venus-en"];
                else
                    sprite = m_spriteStarBtn.nameSpriteDir["Venus-cn"];
            break;
            default:
            break;
        }


        return sprite;
    }

	//返回当前星球对应的音频组
	public AudioGroup GetAudioGroup()
	{
		// AudioGroup.NULL is returned for an empty CurStarName or any name outside the ten stars,
		// including ROCKET01.
		AudioGroup audio = AudioGroup.NULL;
		switch(m_curStarName.ToUpper())
		{
			case("EARTH"):
			audio = AudioGroup.EARTH;
			break;
			case("JUPITER"):
			audio = AudioGroup.JUPITER;
			break;
			case("MARS"):
			audio = AudioGroup.MARS;
			break;
			case("MERCURY"):
			audio = AudioGroup.MERCURY;
			break;
			case("MOON"):
			audio = AudioGroup.MOON;
			break;
			case("NEPTUNE"):
			audio = AudioGroup.NEPTUNE;
			break;
			case("SATURN"):
			audio = AudioGroup.SATURN;
			break;
			case("SUN"):
			audio = AudioGroup.SUN;
			break;
			case("URANUS"):
			audio = AudioGroup.URANUS;
			break;
			case("VENUS"):
			audio = AudioGroup.VENUS;
			break;
			default:
			break;
		}

		return audio;
	}

 
}
