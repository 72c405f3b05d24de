/*
 * Scrolls an action bar horizontally while the left or right input is held, with eased velocity on
 * unscaled time, so it still moves while the game is paused. When a view border passes its screen
 * border, the bar snaps back and that direction stops. It then toggles the two edge zone objects.
 */
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;

public class MoveActionBarUI : MonoBehaviour
{
    [SerializeField] private Transform actionBar;
    [SerializeField] private GameObject[] deathZone;
    [SerializeField] private Transform[] viewBorder;
    [SerializeField] private Transform[] screenBorder;

    private bool moveLeft;
    private bool moveRight;

    private float velocity;

    void Start()
    {
        moveLeft = false;
        moveRight = false;
    }

    void Update()
    {
        // The combined direction is +1 for left only, -1 for right only, and 0 for both or
        // neither.
        int moveLeft_int = System.Convert.ToInt32(moveLeft);
        int moveRight_int = -1 * System.Convert.ToInt32(moveRight);
        int direction = moveLeft_int + moveRight_int;

        velocity += 1.25f * direction;
        // Lerp pulls velocity toward zero with t = unscaledDeltaTime*25. At 60 fps, t is about
        // 0.42, so a held direction settles near 1.75. Lerp clamps t at 1, so below 25 fps
        // velocity is zeroed each frame.
        velocity = Vector3.Lerp(new Vector3(velocity, 0, 0), Vector3.zero, Time.unscaledDeltaTime * 25).x;

        actionBar.transform.position += new Vector3(velocity, 0, 0) * Time.unscaledDeltaTime * 300;

        // Each status is true when the bar has scrolled past that side's screen border.
        bool left_Status = viewBorder[0].position.x > screenBorder[0].position.x;
        bool right_Status = viewBorder[1].position.x < screenBorder[1].position.x;

        if (left_Status)
        {
            // The bar is shifted back by exactly the overshoot, and left movement is cancelled;
            // the else-if corrects only one side per frame.
            actionBar.position -= new Vector3(Mathf.Abs(screenBorder[0].position.x - viewBorder[0].position.x), 0, 0);
            moveLeft = false;
        }
        else if (right_Status)
        {
            actionBar.position += new Vector3(Mathf.Abs(screenBorder[1].position.x - viewBorder[1].position.x), 0, 0);
            moveRight = false;
        }

        // A zone turns on while moving the opposite way and stays on until its own side reaches
        // its limit.
        deathZone[0].SetActive(!left_Status && (moveRight || deathZone[0].activeSelf));
        deathZone[1].SetActive(!right_Status && (moveLeft || deathZone[1].activeSelf));

        // If both zones ended up off, both are turned back on.
        if (!deathZone[0].activeSelf && !deathZone[1].activeSelf)
        {
            deathZone[0].SetActive(true);
            deathZone[1].SetActive(true);
        }
    }

    /// <summary>
    /// Each flag stays set until called with false or its border is reached.
    /// </summary>
    public void OnLeft(bool value) => moveLeft = value;
    public void OnRight(bool value) => moveRight = value;
}
