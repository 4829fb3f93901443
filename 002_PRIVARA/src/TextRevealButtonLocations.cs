using System;
using UnityEngine;

/// <summary>
/// This class manages the locations of the next and previous page button.
/// </summary>
[Serializable]
public class TextRevealButtonLocations
{
    /// <summary>
    /// Local positions under the group's parent object; z becomes 0 when these are assigned to a
    /// transform.
    /// </summary>
    public Vector2 Nextlocation;
    public Vector2 Prevlocation;
}
