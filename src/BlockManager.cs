using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the wild cells (Block) and reveals those near powered rooms: all of them when the power
/// changes (ElectricityManager.ConnectedRoom), and a new one on the frame after its Start, once it
/// knows its cell.
/// </summary>
public class BlockManager : MonoBehaviour
{
    #region Class members

    private List<Block> blocks = new List<Block>();
    private List<Block> newBlocks = new List<Block>();

    private static BlockManager instance;
    public static BlockManager Instance { get { return instance; } }

    #endregion

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        for (int i = 0; i < newBlocks.Count; i++)
        {
            if (newBlocks[i] != null) newBlocks[i].UpdateHidden();
        }
        newBlocks.Clear();
    }

    public void AddBlock(Block block)
    {
        if (!blocks.Contains(block))
        {
            blocks.Add(block);
            newBlocks.Add(block);
        }
    }

    public void Remove(Block block)
    {
        blocks.Remove(block);
        newBlocks.Remove(block);
    }

    /// <summary>
    /// Reveals every block that a powered room has come near.
    /// </summary>
    public void UpdateHidden()
    {
        for (int i = 0; i < blocks.Count; i++)
            blocks[i].UpdateHidden();
    }
}
