/*
 * Two ways of fetching time from web services. A GUI button starts a coroutine that logs the raw
 * reply of a JSON time request. Start calls GetBeijingTime, which blocks on a synchronous request,
 * parses a date out of the reply text and returns it, or returns a fixed fallback date on any
 * failure.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Net;

public class TestGetTime : MonoBehaviour
{

    string url = "http://api.k780.com:88/?app=life.time&appkey=YOUR_APPKEY&sign=YOUR_SIGN&format=json";
    string time = string.Empty;
    // Use this for initialization
    void Start()
    {
        GetBeijingTime();
       
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(0, 0, 100, 100), "get"))
        {
            StartCoroutine(GetTime());
        }
        GUI.Label(new Rect(0, 100, 300, 300), "time:" + time);
    }

    IEnumerator GetTime()
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            Debug.Log(">>>>>:" + www.text);
        }
    }

   public DateTime GetBeijingTime()
    {
        WebRequest wrt = null;
        WebResponse wrp = null;
        try
        {
            //从URL读信息
            wrt = WebRequest.Create("http://www.beijing-time.org/time.asp");
            wrp = wrt.GetResponse();
            string html = string.Empty;
            using (Stream stream = wrp.GetResponseStream())
            {
                //对接收到的页面内容进行处理
                using (StreamReader sr = new StreamReader(stream, System.Text.Encoding.UTF8))
                {
                    html = sr.ReadToEnd();
                }
            }
            // The reply is read as semicolon-separated name=value pieces, with line breaks
            // stripped so the values parse cleanly. Pieces 1 to 3 give year, month and day, pieces
            // 5 to 7 give hour, minute and second, and piece 4 is skipped.
            string[] tempArray = html.Split(';');
            for (int i = 0; i < tempArray.Length; i++)
            {
                tempArray[i] = tempArray[i].Replace("\r\n", string.Empty);
            }

            string year = tempArray[1].Split('=')[1];
            string month = tempArray[2].Split('=')[1];
            string day = tempArray[3].Split('=')[1];

            string hour = tempArray[5].Split('=')[1];
            string min = tempArray[6].Split('=')[1];
            string second = tempArray[7].Split('=')[1];

            DateTime dt = DateTime.Parse(year + "-" + month + "-" + day + " " + hour + ":" + min + ":" + second);
            Debug.Log(">>>> : " + dt);
            return dt;
        }
        catch (WebException)
        {
            // Network errors and every other failure, including a reply with too few pieces or a
            // value that won't parse, return the same fixed fallback date.
            return DateTime.Parse("2011-1-1");
        }
        catch (Exception)
        {
            return DateTime.Parse("2011-1-1");
        }
        finally
        {
            if (wrp != null)
                wrp.Close();
            if (wrt != null)
                wrt.Abort();
        }
    }
}
