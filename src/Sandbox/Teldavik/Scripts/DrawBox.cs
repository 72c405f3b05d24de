/*
 * Selects allied units with a box dragged on screen. Drawing works only when no room or trap id is
 * set and the grid is not loading. A press records the start corner. While the button is held, the
 * end follows the cursor, and both the RectTransform visual and the selection Rect are rebuilt. On
 * release, allies whose screen positions fall inside the box go to UnitSelection.DragSelect and
 * the box collapses. If any units are then selected and the pointer is not over UI, a sound plays
 * and the GameController selectables are cleared.
 */
using System;
using UnityEngine;


namespace Sandbox.Teldavik.Scripts
{
    public class DrawBox : MonoBehaviour
    {
        [SerializeField]
        RectTransform BoxVisual;
        [SerializeField]
        Camera Cam;
        Rect selectionBox;
        Vector2 startPosition;
        Vector2 endPosition;
        bool deselectRoom = false;

        /// <summary>
        /// Static so other scripts can read it; after a release it is true only if the cursor moved
        /// while the button was held.
        /// </summary>
        public static bool IsDrawing = false;

        void Start()
        {
            // Both positions start at zero, so the visual begins as a zero-size box at the screen
            // origin.
            DrawVisual();
        }

        void Update()
        {
            // Box drawing runs only while both selection ids are zero or below and the grid is not
            // loading.
            if (GameController.Instance.Id_TypeRoom <= 0 && GameController.Instance.Id_TypeTrap <= 0 && Grid.Instance.canLoad == false) 
            {
                if (Input.GetMouseButtonDown(0)) // Left click to begin drawing
                {
                    startPosition = Input.mousePosition;
                    // A fresh Rect keeps bounds from an earlier drag from selecting units on this
                    // press.
                    selectionBox = new Rect();
                }

                // GetMouseButton is also true on the press frame, so endPosition equals
                // startPosition until the cursor moves.
                if (Input.GetMouseButton(0))
                {
                    endPosition = Input.mousePosition;
                    DrawVisual();
                    DrawSelection();
                }

                if (Input.GetMouseButtonUp(0)) // Left click up to finished drawing
                {
                    // Runs before the positions are reset, so selectionBox still has the bounds
                    // from the last held frame.
                    SelectUnits();
                    // Reset first, so the check below depends only on the selection count and the
                    // pointer.
                    deselectRoom = false;
                    IsDrawing = startPosition != endPosition ? true : false;
                    startPosition = Vector2.zero;
                    endPosition = Vector2.zero;
                    // With both positions zeroed, the visual shrinks to nothing.
                    DrawVisual();
                    // A release over UI, such as a button click, neither plays the sound nor
                    // clears the selectables.
                    if (UnitSelection.Instance.UnitsSelected.Count > 0 && !deselectRoom
                        && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
                    {
                        SoundsManager.Play(SoundsName.SelectedUnit_UI);
                        deselectRoom = true;
                        GameController.Instance.ClearSelectable();
                    }
                }
            }
        }

        void DrawVisual()
        {
            if (Grid.Instance.canLoad == false)
            {
                Vector2 boxStart = startPosition;
                Vector2 boxEnd = endPosition;

                // Example: start (100,50) and end (300,250) give centre (200,150); the size line
                // below gives (200,200).
                Vector2 boxCenter = (boxStart + boxEnd) / 2;
                BoxVisual.position = boxCenter;

                Vector2 boxSize = new Vector2(Mathf.Abs(boxStart.x - boxEnd.x), Mathf.Abs(boxStart.y - boxEnd.y));
                BoxVisual.sizeDelta = boxSize;
            }
        }

        /// <summary>
        /// Orders min and max on each axis from the press point and the cursor, so dragging up or
        /// left still gives a positive width and height.
        /// </summary>
        void DrawSelection()
        {
            // X
            if (Input.mousePosition.x < startPosition.x)
            {
                selectionBox.xMin = Input.mousePosition.x;
                selectionBox.xMax = startPosition.x;
            }
            else
            {
                selectionBox.xMin = startPosition.x;
                selectionBox.xMax = Input.mousePosition.x;
            }

            // Y
            if (Input.mousePosition.y < startPosition.y)
            {
                selectionBox.yMin = Input.mousePosition.y;
                selectionBox.yMax = startPosition.y;
            }
            else
            {
                selectionBox.yMin = startPosition.y;
                selectionBox.yMax = Input.mousePosition.y;
            }
        }

        /// <summary>
        /// Projects each ally to screen space with Cam and passes those that fall inside the box to
        /// DragSelect.
        /// </summary>
        void SelectUnits()
        {
            foreach (Transform item in UnitSelection.Instance.UnitAllyList)
            {
                if (selectionBox.Contains(Cam.WorldToScreenPoint(item.transform.position)))
                {
                    UnitSelection.Instance.DragSelect(item);
                }
            }
        }
    }
}
