/*
 * Parameterless void delegate, the type of INavigationService's tutorialContinue event.
 */
using UnityEngine;

public delegate void TutorialContinueHandler();
