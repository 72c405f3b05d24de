/*
 * Tracks pointer state for a UI skill button. Pointer down sets IsPressed, pointer up or exit
 * clears it, and drags store the last delta. Reading Drag consumes the delta, and Update clears it
 * each frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SkillButton_V2 : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IDragHandler
{
    private bool isPressed;
    public bool IsPressed
    {
        get { return isPressed;}
        set { isPressed = value;}
    }
    
    private Vector2 drag;
    public Vector2 Drag
    {
        get
        {
            // Returns the stored delta and resets it, so each drag delta is read at most once.
            Vector2 outDrag = drag;
            drag = Vector2.zero;
            return outDrag;
        }
        private set {}
    }

    void Update()
    {
        drag = Vector2.zero;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Right-button presses are ignored except in the scene named "SkillTree_V2".
        if (Input.GetMouseButton(1) && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "SkillTree_V2")
        {
            return;
        }
        IsPressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        IsPressed = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        IsPressed = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        drag = eventData.delta;
    }
    
    
}
