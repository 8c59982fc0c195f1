/*
 * Starts the shared steam sound and activates the target screen.
 */
using UnityEngine;

public class CScreenTransition : MonoBehaviour
{
    public void TransiteToScreen(CGameScreen from, CGameScreen to)
    {
        CAudioManager.Instance.m_Shared_Steam.Play();
        to.Activate();
    }
}
