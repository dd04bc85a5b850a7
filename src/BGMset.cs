/*
 * Inspector-filled data holders with no behavior of their own: one groups per-difficulty music
 * entries with a tempo, the other collects those groups with loop and randomizing options.
 */
using UnityEngine;

public class BGMset : MonoBehaviour
{
    public int difficulty;
    public float BPM;

    /// <summary>
    /// Starts with four empty slots, but a serialized inspector value replaces this length.
    /// </summary>
    public BGMHolder[] bgms = new BGMHolder[4];
}

public class BGMsetHolder : MonoBehaviour
{
    public BGMset[] bgmSets;

    public int[] finalLoopIndexes;

    public bool randomizeAll;
    public bool randomizeFinals;
}
