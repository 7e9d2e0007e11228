/*
 * Six ways to allocate time, including a combined exercise-and-social choice.
 */
using UnityEngine;

public enum TimeAllocationType {

	Social,
	Exercise,
	ExerciseAndSocial,
	Work,
	Sleep,
	None

}
