/*
 * Sets whether a listener is required; the default is DONT_REQUIRE_LISTENER.
 */
using UnityEngine;

public enum MessengerMode
{
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
}
