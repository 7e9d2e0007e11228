/*
 * Defines two enums, flags and pad styles, with None and Transparent as their defaults.
 */
using UnityEngine;

public enum SpFlag
{
	None,
	JustCreated,
	MarkedForDestruction,
}

public enum SpPadStyle
{
	Transparent,
	Clamp,
	Repeat,
}
