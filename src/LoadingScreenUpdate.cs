/*
 * Runs the loading screen: Start silences three ambiance sounds, picks a random background, tip
 * and lore entry plus the faction banner, then LoadingAnimation updates the percentage text and
 * bar from Grid's loading progress every frame. Once Grid.Instance.canLoad is false and at least
 * ten seconds have passed, it plays the between-waves ambiance, fires the Out animation, shrinks
 * the faction model and lets the tutorial load. The coroutine keeps running until EndAnim is
 * called, then hides the screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using FMOD.Studio;


public class LoadingScreenUpdate : MonoBehaviour
{
    [SerializeField] Image backgroundI;
    [SerializeField] Image loadingBar;
    [SerializeField] TextMeshProUGUI loadingText;
    [SerializeField] TextMeshProUGUI tipText;
    [SerializeField] TextMeshProUGUI loreTitle;
    [SerializeField] TextMeshProUGUI loreDescription;
    [SerializeField] Image bannerI;
    [SerializeField] Animator animator;
    [SerializeField] List<Sprite> backgroundList;
    [SerializeField] List<string> tipsList;
    [SerializeField] List<string> titleList;
    [SerializeField] List<string> loreList;
    [SerializeField] List<Sprite> bannerList;
    [SerializeField] LoadingModelUpdate loadingModel;
    bool endAnim = false;
    float currentFillAmount;
    float timer;
    // Start is called before the first frame update
    void Start()
    {
        SoundsManager.Stop(SoundsName.BGM_Ambiance);
        SoundsManager.Stop(SoundsName.Victory_Ambiance);
        SoundsManager.Stop(SoundsName.Defeat_Ambiance);
        StartCoroutine(LoadingAnimation());
        // One index picks both title and description so they match; loreList needs at least as
        // many entries as titleList.
        int rnd = Random.Range(0, titleList.Count);
        //Random BG
        backgroundI.sprite = backgroundList[Random.Range(0, backgroundList.Count)];

        //Random Tips
        tipText.text = tipsList[Random.Range(0, tipsList.Count)];

        //Lore
        loreTitle.text = titleList[rnd];
        loreDescription.text = loreList[rnd];

        //Banner ID
        bannerI.sprite = bannerList[(int)(GameManager.Instance.Faction)];
        bannerI.SetNativeSize();


    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator LoadingAnimation()
    {
        bool trigger = false;
        timer = 10.0f;
        do
        {
            yield return null;
            // Progress is truncated, so 0.996 shows 99 %.
            loadingText.text = ((int)(Grid.Instance.GetProgressionLoading() * 100f)).ToString() + " %";
            // Before the exit starts, a reading of 100 % is shown as 99 %, so 100 % first appears
            // together with the exit.
            if (loadingText.text == "100 %" && !trigger)
            {
                loadingText.text = "99 %";
            }
            // The bar eases toward the real progress instead of jumping to it.
            currentFillAmount = Mathf.Lerp(currentFillAmount, Grid.Instance.GetProgressionLoading(), Time.unscaledDeltaTime * 5.0f);
            loadingBar.fillAmount = currentFillAmount;

            timer -= Time.unscaledDeltaTime;
            // The exit needs both conditions and fires once because trigger is set; the timer uses
            // unscaled time.
            if (Grid.Instance.canLoad == false && !trigger && timer <= 0.0f)
            {
                loadingText.text = "100 %";
                SoundsManager.Play(SoundsName.CalmBetweenWaves_Ambiance);
                animator.SetTrigger("Out");
                trigger = true;
                StartCoroutine(loadingModel.AnimOut());
                GameController.Instance.CanLoadTuto = true;
            }

        }
        while (endAnim == false);
        // Deactivating stops every coroutine started from this component, including the model's
        // AnimOut if it is still running.
        gameObject.SetActive(false);
    }

    public void EndAnim()
    {
        // GameManager is told the screen has finished before the loop's next check ends it.
        GameManager.Instance.LoadingScreenFinished = true;
        endAnim = true;
    }

}
