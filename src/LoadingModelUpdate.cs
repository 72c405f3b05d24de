/*
 * Shows the player's faction model on the loading screen: it is spawned from models by the
 * faction's enum value, rises into place, spins around Y while active, and shrinks away when
 * AnimOut runs. AnimOut is public and ends by deactivating this GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingModelUpdate : MonoBehaviour
{
    [SerializeField] List<GameObject> models;
    [SerializeField] float speedCoef;



    GameObject curLogo;
    // Start is called before the first frame update
    void Start()
    {
        curLogo = Instantiate(models[(int)(GameManager.Instance.Faction)]);
        curLogo.transform.SetParent(transform);
        curLogo.transform.position = new Vector3(508.0f, -240.0f, -50);
        curLogo.transform.localScale = Vector3.one * 10;
        // Only the first child is moved to layer 28; its own children keep their layers.
        curLogo.transform.GetChild(0).gameObject.layer = 28;
        StartCoroutine(AnimIN());
    }

    // Update is called once per frame
    void Update()
    {
        // speedCoef is in degrees per second and follows timeScale because it uses Time.deltaTime.
        curLogo.transform.eulerAngles += new Vector3(0.0f, Time.deltaTime * speedCoef, 0.0f);
    }

    IEnumerator AnimIN()
    {
        float t = 0.0f;
        Vector3 dest = curLogo.transform.position;
        // Starts 100 units below the placed position and rises for about one second.
        Vector3 start = curLogo.transform.position - new Vector3(0.0f, 100.0f, 0.0f);
        do
        {
            t += Time.deltaTime;
            curLogo.transform.position = Vector3.Lerp(start, dest, EaseOutExpo(t));
            yield return null;
        }
        while (t < 1.0f);

    }

    public IEnumerator AnimOut()
    {
        float t = 0.0f;
        Vector3 baseScale = curLogo.transform.localScale;
        do
        {
            t += Time.deltaTime;
            curLogo.transform.localScale = Vector3.Lerp(baseScale, Vector3.zero, EaseOutExpo(t));
            yield return null;
        }
        while (t < 1.0f);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Fast start, slow finish: t = 0.5 gives 1 - 2^-5 = 0.96875, so most of the motion happens in
    /// the first half.
    /// </summary>
    float EaseOutExpo(float t) { return (t == 1.0f) ? 1.0f : 1.0f - Mathf.Pow(2.0f, -10.0f * t); }
}
