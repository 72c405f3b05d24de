using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the floor tiles (LinkGround) of rooms and corridors. A tile that joins or leaves means a
/// room was built or removed and the links around it changed, so every tile is refreshed on the
/// next frame.
/// </summary>
public class GroundManager : MonoBehaviour
{
    #region Class members

    private List<LinkGround> grounds = new List<LinkGround>();
    private bool hasChanged;

    private static GroundManager instance;
    public static GroundManager Instance { get { return instance; } }

    #endregion

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (hasChanged)
        {
            hasChanged = false;
            for (int i = 0; i < grounds.Count; i++)
                grounds[i].UpdateTile();
        }
    }

    public void Add(LinkGround ground)
    {
        if (!grounds.Contains(ground)) grounds.Add(ground);
        hasChanged = true;
    }

    public void Remove(LinkGround ground)
    {
        grounds.Remove(ground);
        hasChanged = true;
    }
}
