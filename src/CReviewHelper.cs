/*
 * Asks once, after enough won games, whether the player will rate the game, using the shared
 * message box. Either answer is stored in PlayerPrefs, so the question does not come back. OK also
 * opens the store page.
 */
using UnityEngine;

public class CReviewHelper : MonoBehaviour
{
    private const string ANSWERED_KEY = "ReviewAnswered";
    private const string TITLE = "Enjoying the game?";
    private const string TEXT = "Would you rate it in the store? It takes a moment and helps a lot.";
    private const string STORE_URL = "market://details?id=YOUR_PACKAGE_NAME";

    public CGameLogic m_GameLogic;
    public int m_VictoriesToAsk = 3;

    public bool ShowOnVictory()
    {
        if (PlayerPrefs.GetInt(ANSWERED_KEY, 0) != 0)
            return false;

        CMessageBox messageBox = m_GameLogic.m_MessageBox;
        // Returns false without subscribing if the box is already in use.
        if (m_GameLogic.GetGameBoard().GetWinGames() < m_VictoriesToAsk || messageBox.IsShown())
            return false;

        messageBox.OnOkClick += OpenStore;
        messageBox.OnCancelClick += SetAnswered;
        messageBox.Show(TITLE, TEXT);
        return true;
    }

    private void OpenStore()
    {
        SetAnswered();
        Application.OpenURL(STORE_URL);
    }

    private void SetAnswered()
    {
        PlayerPrefs.SetInt(ANSWERED_KEY, 1);
    }
}
