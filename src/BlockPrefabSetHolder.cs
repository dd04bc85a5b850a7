/// <summary>
/// The block prefab sets of one progress level; one of them is picked at random.
/// </summary>
[System.Serializable]
public class BlockPrefabSetHolder
{
    public BlockPrefabSet[] blockPrefabSets;
}
