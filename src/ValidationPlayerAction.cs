/*
 * Parameterless delegate returning a bool, passed to canPlayerCompleteAction as its validation
 * check.
 */
using UnityEngine;

public delegate bool ValidationPlayerActionHandler();
