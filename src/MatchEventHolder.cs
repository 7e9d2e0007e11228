/*
 * Defines home and away sides and fourteen match event kinds; the event default is Miss, not None.
 */
using UnityEngine;

public enum MatchEventHolderType {

	Home,
	Away

}

public enum MatchEventType {

	Miss,
	NearMiss,
	Injury,
	RedCard,
	YellowCard,
	Penalty,
	CounterAttack,
	Pressure,
	SetPiece,
	None,
	Corner,
	FreeKick,
	Goal,
	OffSide,
	

}
