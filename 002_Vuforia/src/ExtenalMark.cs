/*
 * Singleton holding one settable break-card flag, separate from GlobalMark's.
 */
using UnityEngine;
using GalriLor;

public class ExtenalMark : Singleton<ExtenalMark>
{
    private bool m_isBreakCard = false;

    public bool IsBreakCard { get { return m_isBreakCard; } set { m_isBreakCard = value; } }    
}
