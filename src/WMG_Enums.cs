/*
 * Holds the label-type choices as an enum nested in a static class; None is the default.
 */
using UnityEngine;
 

public static class WMG_Enums {
	// Labels
	public enum labelTypes { None, Labels_Only, Labels_Percents, Labels_Values, Labels_Values_Percents, Values_Only, Percents_Only, Values_Percents};
}
