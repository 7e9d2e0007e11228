/*
 * Four stands named by compass side; North is the default value.
 */
using UnityEngine;

public enum StandType {

	North,
	East,
	South,
	West

}
