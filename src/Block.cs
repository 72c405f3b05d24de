/*
 * Places a randomly chosen ground variant on a wilderness block, keeps the block registered with
 * BlockManager while it exists, and reveals it once a connected room lies nearby. Start picks the
 * variant, puts the first child on the WildernessHidden layer and caches the block's grid cell.
 * UpdateHidden scans the cells within range around that cell and can move the child to the
 * Wilderness layer. UpdateHidden relies on pos and range, which Start sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class Block : CellStat
{
    [SerializeField]
    private GameObject[] ground;

    [SerializeField]
    private GameObject[] groundFog;

    Vector2Int pos;
    public int range;

    private void Start()
    {
        BlockManager.Instance.AddBlock(this);
        if(ground.Length != 0)
        {
            // One index is drawn, and only the ground piece and the fog piece at that index stay
            // active, so groundFog needs at least as many entries as ground.
            int rng = Random.Range(0, ground.Length);

            for(int i = 0; i < ground.Length; i++)
            {
                if(rng == i)
                {
                    ground[i].SetActive(true);
                    groundFog[i].SetActive(true);
                }
                else
                {
                    ground[i].SetActive(false);
                    groundFog[i].SetActive(false);
                }
            }
        }
        transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("WildernessHidden");
        // World x and z are rounded up and divided by the grid scale to give the cell that
        // UpdateHidden centres its scan on.
        pos.x = Mathf.CeilToInt(Mathf.CeilToInt(transform.position.x) / Grid.Instance.GetGridScale());
        pos.y = Mathf.CeilToInt(Mathf.CeilToInt(transform.position.z) / Grid.Instance.GetGridScale());
        range = 2;
    }

    public void UpdateHidden()
    {
        // With range 2 this walks a 5 by 5 square of offsets, from -2 to 2 on each axis, around
        // pos.
        for (int i = -range; i <= range; i++)
        {
            for (int j = -range; j <= range; j++)
            {

                if (pos.x + j >= 0 && pos.x + j < Grid.Instance.GetGridSize().x-range-1 &&
                    pos.y + i >= 0 && pos.y + i < Grid.Instance.GetGridSize().y-range-1   )
                {
                    if (Mathf.Abs(j + i) != 4 ||
                                (j != 0 || i != 2) && (j != 2 || i != 0)
                    )
                    {
                        if (j != 0 || i != 0)
                        {
                            // Cell types after Limit count as rooms for revealing; once revealed, the
                            // block is never hidden again here.
                            if (Grid.Instance.GetCellType(pos.x + j, pos.y + i) > CellType.Limit &&
                            Grid.Instance.GetConnectedRoom(pos.x + j, pos.y + i))
                            {
                                transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("Wilderness");
                            }
                        }
                    }
                }

            }
        }
    }


    private void OnDestroy()
    {
        BlockManager.Instance.Remove(this);
    }

}
