// Stand-in for Unity's UnityEngine.EventSystems: EventSystem with the current one, the selected
// object, "is the pointer over UI" and RaycastAll, all fed by the host (its clicks select objects,
// set pointerOverUI and fill pointerHits); the pointer event data and the handler interfaces the
// host sends. No input modules, raycasters, navigation or event bubbling.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        /// <summary>Set by the host while its pointer is on a UI object.</summary>
        internal static bool pointerOverUI;
        /// <summary>The UI objects under the host's pointer, topmost first; RaycastAll reports them.</summary>
        internal static readonly List<GameObject> pointerHits = new List<GameObject>();

        private GameObject m_CurrentSelected;

        /// <summary>The first enabled EventSystem on an active scene object.</summary>
        public static EventSystem current
        {
            get
            {
                foreach (GameObject go in Runtime.SceneObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    foreach (Component c in go.components)
                        if (c is EventSystem es && !c.destroyed && es.enabled) return es;
                }
                return null;
            }
        }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        public void SetSelectedGameObject(GameObject selected) { m_CurrentSelected = selected; }

        public bool IsPointerOverGameObject() { return pointerOverUI; }

        /// <summary>Fills the list (cleared first, as in Unity) with the host's pointer hits.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject go in pointerHits)
                if (go != null) raycastResults.Add(new RaycastResult { gameObject = go });
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
}
