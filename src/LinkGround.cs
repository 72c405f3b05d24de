/*
 * Chooses a material for each of a ground tile's first four parts from which neighbouring grid
 * cells report a link. Start caches the parent's x and z as Position, runs the rule set picked by
 * linkType over every part, and registers with GroundManager; UpdateTile reruns the same rules,
 * and OnDestroy unregisters. Each Link_ method maps a part index to a material index through
 * LinkPossible, which reads Grid cells around the parent. SW then applies the material only when
 * that index has changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class LinkGround : MonoBehaviour
{
    #region Class members

    [SerializeField] private GameObject parent;
    [SerializeField] private Material[] mat;

    [Header("Links")]
    [SerializeField] private int linkType = 0;

    [Header("Parts")]
    [SerializeField] private GameObject[] part;
    /// <summary>
    /// Last material index applied to each part, so SW can skip parts that have not changed; it has
    /// four entries, matching the part indices 0 to 3 that the rule sets handle.
    /// </summary>
    private int[] partValue;

    //  Search and apply the right material at the part
    private Vector2 pos;
    /// <summary>
    /// Filled once in Start from the parent's world x and z; later moves of the parent do not
    /// change it.
    /// </summary>
    public Vector2 Position { get { return pos; } }

    #endregion

    private void Start()
    {
        // Every entry starts at 4, so a first result of 4 counts as already applied and leaves
        // that part's current material as it is.
        partValue = new int[4] { 4, 4, 4, 4 };
        pos.Set(parent.transform.position.x, parent.transform.position.z);
        // A linkType outside 0 to 3 matches no case, so no part gets a material, but the tile is
        // still registered below.
        switch (linkType)
        {
            case 0:
                for (int i = 0; i < part.Length; i++)
                    Link_0(i);
                break;
            case 1:
                for (int i = 0; i < part.Length; i++)
                    Link_1(i);
                break;
            case 2:
                for (int i = 0; i < part.Length; i++)
                    Link_2(i);
                break;
            case 3:
                for (int i = 0; i < part.Length; i++)
                    Link_3(i);
                break;
        }
        GroundManager.Instance.Add(this);
    }

    /// <summary>
    /// Reruns the rule set from Start so materials follow link changes in the grid; the cached pos
    /// is not refreshed here.
    /// </summary>
    public void UpdateTile()
    {
        switch (linkType)
        {
            case 0:
                for (int i = 0; i < part.Length; i++)
                    Link_0(i);
                break;
            case 1:
                for (int i = 0; i < part.Length; i++)
                    Link_1(i);
                break;
            case 2:
                for (int i = 0; i < part.Length; i++)
                    Link_2(i);
                break;
            case 3:
                for (int i = 0; i < part.Length; i++)
                    Link_3(i);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rule set for linkType 0, which watches the +y and -x neighbours. Part 0 picks 1 or 2 when
    /// only one of them links, 10 for both and 5 for neither. Part 1 follows +y, part 2 follows -x,
    /// and part 3 falls back to 9. Part indices above 3 hit the default and are left alone.
    /// </summary>
    private void Link_0(int _partIndex)
    {
        switch (_partIndex)
        {
            case 0:
                if(LinkPossible(0, 1) && !LinkPossible(-1, 0))
                    SW(_partIndex, 1);
                else if (LinkPossible(-1, 0) && !LinkPossible(0, 1))
                    SW(_partIndex, 2);
                else if (LinkPossible(0, 1) && LinkPossible(-1, 0))
                    SW(_partIndex, 10);
                else
                    SW(_partIndex, 5);
                break;
            case 1:
                if (LinkPossible(0, 1))
                    SW(_partIndex, 14);
                else
                    SW(_partIndex, 2);
                break;
            case 2:
                if (LinkPossible(-1, 0))
                    SW(_partIndex, 12);
                else
                    SW(_partIndex, 1);
                break;
            case 3:
                // The y-axis test runs first, so a tile linked on both axes gets 14, not 12.
                if (LinkPossible(0, 1) || LinkPossible(0, -1))
                    SW(_partIndex, 14);
                else if (LinkPossible(1, 0) || LinkPossible(-1, 0))
                    SW(_partIndex, 12);
                else
                    SW(_partIndex, 9);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same layout as Link_0 but watching +y and +x: part 0 yields 0, 2, 11 or 4, part 2 follows +x
    /// with fallback 0, and part 3 falls back to 8.
    /// </summary>
    private void Link_1(int _partIndex)
    {
        switch (_partIndex)
        {
            case 0:
                if (LinkPossible(0, 1) && !LinkPossible(1, 0))
                    SW(_partIndex, 0);
                else if (LinkPossible(1, 0) && !LinkPossible(0, 1))
                    SW(_partIndex, 2);
                else if (LinkPossible(0, 1) && LinkPossible(1, 0))
                    SW(_partIndex, 11);
                else
                    SW(_partIndex, 4);
                break;
            case 1:
                if (LinkPossible(0, 1))
                    SW(_partIndex, 14);
                else
                    SW(_partIndex, 2);
                break;
            case 2:
                if (LinkPossible(1, 0))
                    SW(_partIndex, 12);
                else
                    SW(_partIndex, 0);
                break;
            case 3:
                if (LinkPossible(0, 1) || LinkPossible(0, -1))
                    SW(_partIndex, 14);
                else if (LinkPossible(1, 0) || LinkPossible(-1, 0))
                    SW(_partIndex, 12);
                else
                    SW(_partIndex, 8);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Watches -y and -x: part 0 yields 1, 3, 8 or 7, part 1 follows -y with fallback 3, and part 3
    /// falls back to 11.
    /// </summary>
    private void Link_2(int _partIndex)
    {
        switch (_partIndex)
        {
            case 0:
                if (LinkPossible(0, -1) && !LinkPossible(-1, 0))
                    SW(_partIndex, 1);
                else if (LinkPossible(-1, 0) && !LinkPossible(0, -1))
                    SW(_partIndex, 3);
                else if (LinkPossible(0, -1) && LinkPossible(-1, 0))
                    SW(_partIndex, 8);
                else
                    SW(_partIndex, 7);
                break;
            case 1:
                if (LinkPossible(0, -1))
                    SW(_partIndex, 14);
                else
                    SW(_partIndex, 3);
                break;
            case 2:
                if (LinkPossible(-1, 0))
                    SW(_partIndex, 12);
                else
                    SW(_partIndex, 1);
                break;
            case 3:
                if (LinkPossible(0, 1) || LinkPossible(0, -1))
                    SW(_partIndex, 14);
                else if (LinkPossible(1, 0) || LinkPossible(-1, 0))
                    SW(_partIndex, 12);
                else
                    SW(_partIndex, 11);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Watches -y and +x: part 0 yields 0, 3, 9 or 6, part 2 follows +x with fallback 0, and part 3
    /// falls back to 10.
    /// </summary>
    private void Link_3(int _partIndex)
    {
        switch (_partIndex)
        {
            case 0:
                if (LinkPossible(0, -1) && !LinkPossible(1, 0))
                    SW(_partIndex, 0);
                else if (LinkPossible(1, 0) && !LinkPossible(0, -1))
                    SW(_partIndex, 3);
                else if (LinkPossible(0, -1) && LinkPossible(1, 0))
                    SW(_partIndex, 9);
                else
                    SW(_partIndex, 6);
                break;
            case 1:
                if (LinkPossible(0, -1))
                    SW(_partIndex, 14);
                else
                    SW(_partIndex, 3);
                break;
            case 2:
                if (LinkPossible(1, 0))
                    SW(_partIndex, 12);
                else
                    SW(_partIndex, 0);
                break;
            case 3:
                if (LinkPossible(0, 1) || LinkPossible(0, -1))
                    SW(_partIndex, 14);
                else if (LinkPossible(1, 0) || LinkPossible(-1, 0))
                    SW(_partIndex, 12);
                else
                    SW(_partIndex, 10);
                break;
            default:
                break;
        }
    }

    private bool LinkPossible(int _x, int _y)
    {
        // The parent's world position is rounded up first and then divided by the integer grid
        // scale, truncating; the offset is added afterwards. Example: x 7.2 with scale 2 gives
        // ceil 8, and 8 / 2 = 4, so offset (-1, 0) asks for column 3.
        int x = Mathf.CeilToInt(parent.transform.position.x) / Grid.Instance.GetGridScale();
        int y = Mathf.CeilToInt(parent.transform.position.z) / Grid.Instance.GetGridScale();
        return Grid.Instance.GetCellLink(x + _x, y + _y);
    }

    /// <summary>
    /// Assigns mat[_type] to the part's MeshRenderer only when _type differs from the cached value.
    /// mat must reach index 14, and each handled part needs a MeshRenderer.
    /// </summary>
    private void SW(int _id, int _type)
    {
        if (partValue[_id] != _type)
        {
            partValue[_id] = _type;
            part[_id].GetComponent<MeshRenderer>().material = mat[_type];
        }
    }

    private void OnDestroy()
    {
        GroundManager.Instance.Remove(this);
    }
}
