/*
 * Serializable set of the widgets that show one rival's icon, caption and name.
 */
using UnityEngine;
using System;

[ Serializable ]
public class RivalView
{
	public OpponentProfileIcon			m_OpponentProfileIcon;
	public UILabel 						m_MatchLabel;
	public UILabel 						m_OpponentName;
}
