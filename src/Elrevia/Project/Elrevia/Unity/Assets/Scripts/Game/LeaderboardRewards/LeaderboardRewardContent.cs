/*
 * Exposes two inspector-assigned labels: m_Title and m_RingoAmount.
 */
using UnityEngine;

public class LeaderboardRewardContent : BelmeZa.UnityBehaviour
{
	public UILabel m_Title;
	public UILabel m_RingoAmount;
}
