using UnityEngine;

/// <summary>
/// Team shield helpers.
/// </summary>
public static class ShieldUtils
{
    /// <summary>
    /// The team's shield image, from its resource path (null when there is none).
    /// </summary>
    public static Sprite loadTeamShield(Team team)
    {
        return Resources.Load<Sprite>(team.shieldImageAsset);
    }
}
