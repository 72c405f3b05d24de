/*
 * Animates a selection highlight by writing an eased value to the _T property of its Image's
 * material, growing while shown and, after StartDestroy, shrinking until the object destroys
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectionUpdate : MonoBehaviour
{
    Image image;
    Material material;
    float t;
    bool shown;
    // Start is called before the first frame update
    void Start()
    {
        image = GetComponent<Image>();
        material = image.material;
        t = 0.2f;
        shown = true;
    }

    // Update is called once per frame
    void Update()
    {
        // -4 + 5 * shown gives +1 per second when shown and -4 when hiding, so from full the
        // highlight disappears in a quarter second; showing starts from 0.2.
        t += Time.unscaledDeltaTime * (-4+5* System.Convert.ToInt32(shown));
        t = Mathf.Min(t,1.0f);
        if(t < 0.0f)
        {
            Destroy(gameObject);
        }
        material.SetFloat("_T", easeOutExpo(t) * 2.0f);
    }
    private void OnDestroy()
    {
        // Resets _T on the material that CamMovement assigned from its list, so later highlights
        // using that material do not start from a leftover value.
        material.SetFloat("_T",0.0f);
    }

    public void StartDestroy()
    {
        shown = false;
    }
    float easeOutExpo(float t) { return (t == 1.0f) ? 1.0f : 1.0f - Mathf.Pow(2.0f, -10.0f * t); }

}
