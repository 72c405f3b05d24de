/*
 * Keeps an Inspector array of enemy GameObjects; Start and Update run no code.
 */
using UnityEngine;

public class SpawnEnnemies : MonoBehaviour
{
    [SerializeField] private GameObject[] ennemiesInstance;
    void Start()
    {
        
    }
    void Update()
    {

    }
}
