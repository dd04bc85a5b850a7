/*
 * A named group of block prefabs, whose two speed factors both default to 1.
 */
using UnityEngine;

[System.Serializable]
public class BlockPrefabSet
{
    public string name;
    public Transform[] blockPrefabs;
    public float speedFactor = 1f;
    public float speedLerpFactor = 1f;
}
