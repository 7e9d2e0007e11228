/*
 * Chooses plain or currency number formatting; None is the default value.
 */
using UnityEngine;

public enum NumberFormat {

	None,
	Currency

}
