/*
 * Serializable record pairing an integer index with a name.
 */
using System;

[System.Serializable]
public class UpgradeGroup {
    public int index;
    /// <summary>
    /// Defaults to empty, not null.
    /// </summary>
    public string name = String.Empty;
}
