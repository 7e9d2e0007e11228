/*
 * Return values of canPerformPlayerAction; NotPossible is first and so is the default.
 */
using UnityEngine;

public enum PerformActionOptions {

	NotPossible,
	WithTimeRearrangement,
	WithNoTimeRearrangement

}
