/*
 * Queues four audio clips one after another in a loop, revealing line and sun sprites as each clip
 * ends while m_moon orbits until it returns near its start. Start queues the first clip. Each
 * OnMusicPlayEnd call for a finished clip starts the matching coroutine and queues the next clip,
 * so progress depends on something reporting clip ends. After the fourth clip, LoopAnimate hides
 * the sprites, queues the first clip again and restarts the orbit. Update and the coroutines share
 * the rotation flags and the saved moon position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GalriLor;

public class EclipseMono : MonoBehaviour
{
    /// <summary>
    /// Degrees per second; at 60 a full orbit takes 6 seconds.
    /// </summary>
    public float RotateSpeed = 60.0f;

    public Transform m_line;
    public Transform m_sun01;
    public Transform m_sun02;
    public Transform m_sun03;
    public Transform m_sun04;
    public Transform m_sun05;
    public Transform m_moon;

    private Vector3 m_moonPosition = Vector3.zero;
    /// <summary>
    /// Armed once the moon is well away from its start, so the return test in Update cannot fire on
    /// the first frames.
    /// </summary>
    private bool m_isMoonPrepareStop = false;
    private bool m_isMoonRotate = true;

    private List<string> m_audioList = new List<string>();

    void Start ()
    {
        // Resting position, read before any rotation; Update snaps the moon back to it.
        m_moonPosition = m_moon.localPosition;
        HideSunAllPic();

        m_audioList.Add("suneclipse01");
        m_audioList.Add("suneclipse02");
        m_audioList.Add("suneclipse03");
        m_audioList.Add("suneclipse04");

        StartRishi();
    }
    void OnDestroy()
    {
        // Stops any listed clip that is still playing, for instance when EclipseUI destroys this
        // object.
        for (int index = 0; index < m_audioList.Count; ++index)
        {
            if (Singleton<AudioManager>.Instance.IsMusicPlaying(m_audioList[index]))
            {
                Singleton<AudioManager>.Instance.StopMusic(m_audioList[index]);
            }
        }

        StopAllCoroutines();
    }

    void Update ()
    {
        if (null != m_moon && m_isMoonRotate)
        {
            // Turns the moon by RotateSpeed × deltaTime degrees each frame, about the z axis
            // through the world point (56.5, 0, 0).
            m_moon.RotateAround(new Vector3(56.5f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 1.0f), RotateSpeed * Time.deltaTime);

            // Moving more than 10 units of local x away from the start arms the stop.
            if (Mathf.Abs(m_moon.localPosition.x - m_moonPosition.x) > 10.0f && m_isMoonPrepareStop == false)
            {
                m_isMoonPrepareStop = true;
            }

            if (m_isMoonPrepareStop)
            {
                // Once armed, the first frame within 0.2 of the saved x ends the orbit and snaps
                // the moon to the exact saved position, so the next orbit starts from the same
                // spot.
                if (Mathf.Abs(m_moon.localPosition.x - m_moonPosition.x) < 0.2f)
                {
                    m_moon.localPosition = m_moonPosition;
                    m_isMoonRotate = false;
                    m_isMoonPrepareStop = false;
                }
            }
        }
    }

    private void StartRishi()
    {
        Singleton<AudioManager>.Instance.AddMusic("suneclipse01");
    }

    /// <summary>
    /// Names are compared in lower case. Each known name starts its coroutine by string name and
    /// queues the next clip, so animation and audio run together; unknown names do nothing.
    /// </summary>
    public void OnMusicPlayEnd(string name)
    {
        if (name.ToLower().Equals("suneclipse01"))
        {
            StartCoroutine("LineAnimate");
            Singleton<AudioManager>.Instance.AddMusic("suneclipse02");
        }
        else if (name.ToLower().Equals("suneclipse02"))
        {
            StartCoroutine("FirstAnimate");
            Singleton<AudioManager>.Instance.AddMusic("suneclipse03");
        }
        else if (name.ToLower().Equals("suneclipse03"))
        {
            StartCoroutine("SecondAnimate");
            Singleton<AudioManager>.Instance.AddMusic("suneclipse04");
        }
        else if (name.ToLower().Equals("suneclipse04"))
        {
            StartCoroutine("LoopAnimate");
        }
    }

    IEnumerator LineAnimate()
    {
        if (m_line != null)
        {
            m_line.gameObject.SetActive(true);

            SpriteRenderer sr = m_line.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                // FadeIn adds to the current alpha, so zeroing it first gives the fade its full
                // duration.
                Color color = sr.color;
                color.a = 0.0f;
                sr.color = color;

                // Unity runs a yielded IEnumerator as a nested coroutine and resumes here when it
                // ends.
                yield return FadeIn(sr, 2.0f);

                yield return new WaitForSeconds(2.5f);

                yield return FadeOut(sr, 1.5f);
            }
            else
            {
                // Without a renderer the same 6 seconds (2 + 2.5 + 1.5) pass, which keeps the
                // sequence timing.
                yield return new WaitForSeconds(6.0f);
            }
        }

        yield return null;
    }
    /// <summary>
    /// Reveals m_sun01, m_sun04 and m_sun05 in turn. Each fallback wait equals the fade plus the
    /// pause it replaces, for example 1.0 + 0.3 = 1.3 s.
    /// </summary>
    IEnumerator FirstAnimate()
    {
        if (m_sun01 != null)
        {
            m_sun01.gameObject.SetActive(true);

            SpriteRenderer sr = m_sun01.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                Color color = sr.color;
                color.a = 0.0f;
                sr.color = color;

                yield return FadeIn(sr, 1.0f);

                yield return new WaitForSeconds(0.3f);
            }
            else
            {
                yield return new WaitForSeconds(1.3f);
            }
        }
        else
        {
            yield return new WaitForSeconds(1.3f);
        }

        if (m_sun04 != null)
        {
            m_sun04.gameObject.SetActive(true);

            SpriteRenderer sr = m_sun04.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                Color color = sr.color;
                color.a = 0.0f;
                sr.color = color;

                yield return FadeIn(sr, 0.5f);

                yield return new WaitForSeconds(0.3f);
            }
            else
            {
                yield return new WaitForSeconds(0.8f);
            }
        }
        else
        {
            yield return new WaitForSeconds(0.8f);
        }

        if (m_sun05 != null)
        {
            m_sun05.gameObject.SetActive(true);

            SpriteRenderer sr = m_sun05.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                Color color = sr.color;
                color.a = 0.0f;
                sr.color = color;

                yield return FadeIn(sr, 0.5f);

                // Six toggles 0.1 s apart take 0.6 s, which with the 0.5 s fade gives the 1.1 s
                // fallback. The even count leaves the sprite shown.
                yield return Blink(m_sun05, 3, 0.1f);
            }
            else
            {
                yield return new WaitForSeconds(1.1f);
            }
        }
        else
        {
            yield return new WaitForSeconds(1.1f);
        }
    }
    IEnumerator SecondAnimate()
    {
        if (m_sun02 != null)
        {
            m_sun02.gameObject.SetActive(true);

            SpriteRenderer sr = m_sun02.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                Color color = sr.color;
                color.a = 0.0f;
                sr.color = color;

                yield return FadeIn(sr, 0.5f);

                yield return new WaitForSeconds(0.3f);
            }
            else
            {
                yield return new WaitForSeconds(0.8f);
            }
        }
        else
        {
            yield return new WaitForSeconds(0.8f);
        }

        if (m_sun03 != null)
        {
            m_sun03.gameObject.SetActive(true);

            SpriteRenderer sr = m_sun03.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                Color color = sr.color;
                color.a = 0.0f;
                sr.color = color;

                yield return FadeIn(sr, 0.5f);

                yield return Blink(m_sun03, 3, 0.1f);
            }
            else
            {
                yield return new WaitForSeconds(1.1f);
            }
        }
        else
        {
            yield return new WaitForSeconds(1.1f);
        }
    }
    IEnumerator LoopAnimate()
    {
        yield return new WaitForSeconds(5.0f);

        HideSunAllPic();

        // Queues the first clip again, so the whole sequence repeats.
        StartRishi();

        ResumeMoonRotate();

        StopCoroutine("LoopAnimate");
    }

    private void ResumeMoonRotate()
    {
        m_isMoonRotate = true;
    }

    /// <summary>
    /// The implicit bool of a Transform is false when it is unassigned or destroyed, so missing
    /// sprites are skipped; m_moon is not touched.
    /// </summary>
    private void HideSunAllPic()
    {
        if (m_line)
        {
            m_line.gameObject.SetActive(false);
        }

        if (m_sun01)
        {
            m_sun01.gameObject.SetActive(false);
        }

        if (m_sun02)
        {
            m_sun02.gameObject.SetActive(false);
        }

        if (m_sun03)
        {
            m_sun03.gameObject.SetActive(false);
        }

        if (m_sun04)
        {
            m_sun04.gameObject.SetActive(false);
        }

        if (m_sun05)
        {
            m_sun05.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Adds deltaTime / time to alpha each frame, after one yielded frame, and clamps at 1. With
    /// time 2 and 0.02 s frames that is 0.01 a frame, about 100 frames. It stops early if the
    /// renderer is destroyed. A time of 0 gives an infinite step, so the fade finishes on the first
    /// update.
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
    /// <summary>
    /// Uses the same step, subtracted and clamped at 0. It waits for the end of the current frame,
    /// then changes alpha before each yield.
    /// </summary>
    IEnumerator FadeOut(SpriteRenderer sp, float time)
    {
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

    /// <summary>
    /// Toggles active count × 2 times, intervalTime apart, so the object ends as it began; a null
    /// or destroyed transform ends the loop.
    /// </summary>
    IEnumerator Blink(Transform tr, int count, float intervalTime)
    {
        yield return new WaitForEndOfFrame();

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
