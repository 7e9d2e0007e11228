/*
 * Distinguishes our club from the opponent club; OurClub is the default value.
 */
using UnityEngine;

public enum MatchEventOppositionType {

	OurClub,
	OpponentClub,

}
