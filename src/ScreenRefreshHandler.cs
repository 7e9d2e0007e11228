/*
 * Parameterless void delegate, passed to openHireDialog to refresh a screen.
 */
using UnityEngine;

public delegate void ScreenRefreshHandler();
