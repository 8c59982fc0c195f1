/*
 * Plain data holder pairing a column index with a game difficulty.
 */
using UnityEngine;

public class CGridColumn : MonoBehaviour
{
	public int m_Column;
	public EGameDifficulty m_GameDifficulty;
}
