/// <summary>
/// Parameterless void delegate, used for the sign-in callbacks and for the optional deferred player
/// action.
/// </summary>
public delegate void DeferredPlayerActionHandler();
