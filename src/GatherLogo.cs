/*
 * Stores a GatherRoom reference and an Inspector array of type GameObjects.
 */
using UnityEngine;

public class GatherLogo : MonoBehaviour
{
    [SerializeField] GatherRoom room;
    [SerializeField] GameObject[] typeTab;

    public void SetExtractType()
    {

    }
}
