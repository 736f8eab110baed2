/*
 * Keeps three particle systems' start sizes proportional to this object's x scale, rechecking
 * every 30 frames.
 */
using UnityEngine;

public class SunMono : MonoBehaviour {

    private float m_guang01Size = 3.0f;
    private float m_guang02Size = 3.5f;
    public ParticleSystem m_guang01;
    public ParticleSystem m_guang02;
    public ParticleSystem m_guang03;
    private float m_guang03Size;

    private Transform m_tran;
    private int m_frameCnt;

    void Start () {
        m_tran = transform;
        // Replaces the default ratios with the inspector start size per unit of scale. For
        // example, start size 6 at scale 2 gives 3, so a later scale of 4 yields 12.
        m_guang01Size = m_guang01.startSize / m_tran.localScale.x;
        m_guang02Size = m_guang02.startSize / m_tran.localScale.x;
        m_guang03Size = m_guang03.startSize / m_tran.localScale.x;
        ResetParticle();
	}

    private void ResetParticle()
    {
        m_guang01.startSize = m_tran.localScale.x * m_guang01Size;
        m_guang02.startSize = m_tran.localScale.x * m_guang02Size;
        m_guang03.startSize = m_tran.localScale.x * m_guang03Size;
    }

    void Update () {
		// The counter climbs back to 30 between checks, so ResetParticle runs once every 30
		// frames.
		if(m_frameCnt >= 30)
        {
            m_frameCnt = 0;
            ResetParticle();
        }
        m_frameCnt++;
	}
}
