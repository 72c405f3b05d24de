/*
 * Holds the win-or-lose flag that end screens read, behind one static instance; any later copy
 * destroys its own GameObject in Awake.
 */
using UnityEngine;

public class EndGameState : MonoBehaviour
{
    private static EndGameState instance;
    public static EndGameState Instance { get { return instance; } }

    private bool victory;

    private void Awake()
    {
        if(instance!=null)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
    }

    public bool State { get { return victory; } set { victory=value; } }
}
