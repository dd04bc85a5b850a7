/*
 * Serializable tuning data for one difficulty: combo speeds, per-block progress values and four
 * block prefab set holders.
 */
using UnityEngine;

[System.Serializable]
public class BlockDropSet {
    public int difficulty;
    //comboSpeeds.Lenth == progressPerBlock.Length + 1
    public float[] comboSpeeds = new float[] { 3f, 10f, 25f, 40f };
    public float[] progressPerBlock = new float[] { 0.1f, 0.05f, 0.02f };

    public BlockPrefabSetHolder[] blockPrefabSets = new BlockPrefabSetHolder[4];
}
