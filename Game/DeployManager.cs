using System;

/// <summary>
/// The build's deploy setup: its tags tell which platform and store features the build has.
/// GameManager hands over its DeploySettings when it wakes.
/// </summary>
public static class DeployManager
{
    public static DeploySettings Settings;

    /// <summary>
    /// True when the current deploy setup carries the tag, e.g. "GooglePlay" or "WP8".
    /// </summary>
    public static bool ValidateTag(string tag)
    {
        return Array.IndexOf(Settings.Setups[Settings.CurrentDeployIndex].Tags, tag) >= 0;
    }
}
