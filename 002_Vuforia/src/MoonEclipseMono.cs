/*
 * Runs the same kind of loop as EclipseMono but with three clips. Each reported clip end starts an
 * animation coroutine and queues the next clip. After the third clip, LoopAnimate hides the line
 * and m_moon01 to m_moon03, queues the first clip again and restarts the orbit of m_moon. Update
 * turns the moon until it comes back near its saved x, then stops it at its saved position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GalriLor;

public class MoonEclipseMono : MonoBehaviour
{
    public Transform m_moon;
    public Transform m_line;
    public Transform m_moon01;
    public Transform m_moon02;
    public Transform m_moon03;

    /// <summary>
    /// Saved in Start only when m_moon is set; otherwise it stays at zero, and Update skips the
    /// moon anyway.
    /// </summary>
    private Vector3 m_moonPosition;
    private bool m_isMoonPrepareStop = false;
    private bool m_isMoonRotate = true;
    /// <summary>
    /// Degrees per second; at 65 one orbit takes about 5.5 seconds (360 / 65).
    /// </summary>
    public float RotateSpeed = 65.0f;

    private List<string> m_audioList = new List<string>();

    void Start ()
    {
        HideMoon01To02();

        if(m_moon)
        {
            m_moonPosition = m_moon.localPosition;
        }

        m_audioList.Add("mooneclipse01");
        m_audioList.Add("mooneclipse02");
        m_audioList.Add("mooneclipse03");

        StartYueshi();
    }
    void OnDestroy()
    {
        // Stops any of the three clips still playing, so the sound ends with the object.
        for (int index = 0; index < m_audioList.Count; ++index)
        {
            if (Singleton<AudioManager>.Instance.IsMusicPlaying(m_audioList[index]))
            {
                Singleton<AudioManager>.Instance.StopMusic(m_audioList[index]);
            }
        }

        StopAllCoroutines();
    }

    private void HideMoon01To02()
    {
        if(m_line)
        {
            m_line.gameObject.SetActive(false);
        }

        if(m_moon01)
        {
            m_moon01.gameObject.SetActive(false);
        }

        if(m_moon02)
        {
            m_moon02.gameObject.SetActive(false);
        }

        if(m_moon03)
        {
            m_moon03.gameObject.SetActive(false);
        }
    }

    void Update ()
    {
        if (m_moon != null && m_isMoonRotate)
        {
            // Orbits about the z axis through the world point (56.5, 0, 0); at 65, a 1/60 s frame
            // moves it about 1.08 degrees.
            m_moon.RotateAround(new Vector3(56.5f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 1.0f), RotateSpeed * Time.deltaTime);

            // The stop is armed only after local x has moved more than 10 from the saved value, so
            // the starting point itself does not end the orbit.
            if (Mathf.Abs(m_moonPosition.x - m_moon.localPosition.x) > 10.0f && m_isMoonPrepareStop == false)
            {
                m_isMoonPrepareStop = true;
            }

            if (m_isMoonPrepareStop)
            {
                // After arming, the first frame back within 0.2 of the saved x snaps the moon to
                // its saved position and stops it until ResumeMoonRotate.
                if (Mathf.Abs(m_moon.localPosition.x - m_moonPosition.x) < 0.2f)
                {
                    m_moon.localPosition = m_moonPosition;
                    m_isMoonRotate = false;
                    m_isMoonPrepareStop = false;
                }
            }
        }
    }

    private void StartYueshi()
    {
        Singleton<AudioManager>.Instance.AddMusic("mooneclipse01");
    }

    /// <summary>
    /// Lower-cased names drive a three-step chain. The third clip only starts LoopAnimate, which
    /// queues the first clip again.
    /// </summary>
    public void OnMusicPlayEnd(string name)
    {
        if(name.ToLower().Equals("mooneclipse01"))
        {
            StartCoroutine("LineAnimate");
            Singleton<AudioManager>.Instance.AddMusic("mooneclipse02");
        }
        else if(name.ToLower().Equals("mooneclipse02"))
        {
            StartCoroutine("FirstAnimate");
            Singleton<AudioManager>.Instance.AddMusic("mooneclipse03");
        }
        else if(name.ToLower().Equals("mooneclipse03"))
        {
            StartCoroutine("LoopAnimate");
        }
    }

    /// <summary>
    /// Fades in over 1 s, holds 2.5 s and fades out over 1 s. The 4.5 s fallback matches that total
    /// when the line has no SpriteRenderer.
    /// </summary>
    IEnumerator LineAnimate()
    {
        if (m_line != null)
        {
            m_line.gameObject.SetActive(true);

            SpriteRenderer sr = m_line.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                // Alpha is zeroed first, since FadeIn adds to the current value.
                Color color = sr.color;
                color.a = 0.0f;
                sr.color = color;

                yield return FadeIn(sr, 1.0f);

                yield return new WaitForSeconds(2.5f);

                yield return FadeOut(sr, 1.0f);
            }
            else
            {
                yield return new WaitForSeconds(4.5f);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Reveals m_moon01, m_moon02 and m_moon03 in order. Each fallback equals its fade plus pause,
    /// for example 1.2 + 0.5 = 1.7 s for m_moon02.
    /// </summary>
    IEnumerator FirstAnimate()
    {
        if (m_moon01 != null)
        {
            m_moon01.gameObject.SetActive(true);

            SpriteRenderer sr = m_moon01.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                Color color = sr.color;
                color.a = 0.0f;
                sr.color = color;

                yield return FadeIn(sr, 0.5f);

                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return new WaitForSeconds(1.0f);
            }
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
        }

        if (m_moon02 != null)
        {
            m_moon02.gameObject.SetActive(true);

            SpriteRenderer sr = m_moon02.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                Color color = sr.color;
                color.a = 0.0f;
                sr.color = color;

                yield return FadeIn(sr, 1.2f);

                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return new WaitForSeconds(1.7f);
            }
        }
        else
        {
            yield return new WaitForSeconds(1.7f);
        }

        if (m_moon03 != null)
        {
            m_moon03.gameObject.SetActive(true);

            SpriteRenderer sr = m_moon03.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                Color color = sr.color;
                color.a = 0.0f;
                sr.color = color;

                yield return FadeIn(sr, 1.0f);

                // Six toggles 0.15 s apart add 0.9 s to the 1.0 s fade, giving the 1.9 s fallback.
                // The even count leaves m_moon03 shown.
                yield return Blink(m_moon03, 3, 0.15f);
            }
            else
            {
                yield return new WaitForSeconds(1.9f);
            }
        }
        else
        {
            yield return new WaitForSeconds(1.9f);
        }
    }

    private void ResumeMoonRotate()
    {
        m_isMoonRotate = true;
    }
    IEnumerator LoopAnimate()
    {
        // The final picture holds for 5 seconds before the reset.
        yield return new WaitForSeconds(5.0f);

        HideMoon01To02();
        StartYueshi();
        ResumeMoonRotate();
        
        StopCoroutine("LoopAnimate");
    }

    /// <summary>
    /// Alpha rises by 1 / (time / deltaTime), which equals deltaTime / time, each frame after the
    /// first yield. With time 1.2 and 0.02 s frames that takes about 60 frames. It clamps at 1 and
    /// ends if the renderer is destroyed.
    /// </summary>
    IEnumerator FadeIn(SpriteRenderer sp, float time)
    {
        while (true)
        {
            if (sp == null)
            {
                break;
            }

            yield return null;

            Color color = sp.color;
            float step = 1.0f / (time / Time.deltaTime);
            color.a = color.a + step;
            if (color.a > 1.0f)
            {
                color.a = 1.0f;
                sp.color = color;
                break;
            }
            sp.color = color;
        }
    }
    IEnumerator FadeOut(SpriteRenderer sp, float time)
    {
        // Waits for the end of the frame, then lowers alpha before each yield and clamps at 0.
        yield return new WaitForEndOfFrame();

        while (true)
        {
            if (sp == null)
            {
                break;
            }

            Color color = sp.color;
            float step = 1.0f / (time / Time.deltaTime);
            color.a = color.a - step;
            if (color.a < 0.0f)
            {
                color.a = 0.0f;
                sp.color = color;
                break;
            }
            sp.color = color;

            yield return null;
        }
    }

    IEnumerator Blink(Transform tr, int count, float intervalTime)
    {
        yield return new WaitForEndOfFrame();

        // count × 2 toggles leave the object in its starting state; a null or destroyed transform
        // ends the loop.
        for (int i = 0; i < count * 2; ++i)
        {
            if (tr != null)
            {
                bool isActive = tr.gameObject.active;
                tr.gameObject.SetActive(!isActive);

                yield return new WaitForSeconds(intervalTime);
            }
            else
            {
                break;
            }
        }
    }
}
