/*
 * Serializable setting that says whether to use a comic, and which scene holds it.
 */
using System;
using ExitGames.Client.Photon;

[Serializable]
public class ComicDefinition
{
    public bool UseComic;
    /// <summary>
    /// Starts as an empty string, not null.
    /// </summary>
    public string ComicScene = string.Empty;
}
