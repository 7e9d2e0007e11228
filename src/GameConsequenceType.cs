/*
 * Lists six kinds of game consequence; CEOPoints is first and so is the default.
 */
using UnityEngine;

public enum GameConsequenceType {

	CEOPoints,
	Funds,
	FanSentiment,
	PersonnelSkill,
	SquadSkill,
	FanBaseVolume

}
