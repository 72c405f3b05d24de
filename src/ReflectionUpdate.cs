using UnityEngine;

/// <summary>
/// Each frame puts the material on this renderer and re-renders the probe with its main texture.
/// </summary>
public class ReflectionUpdate : MonoBehaviour
{

    ReflectionProbe probe;
    [SerializeField] Material material;
    [SerializeField] Shader shader;
    // Start is called before the first frame update
    void Start()
    {
        probe = GetComponent<ReflectionProbe>();
    }

    // Update is called once per frame
    void Update()
    {

        GetComponent<Renderer>().material = material;        
        probe.customBakedTexture = material.mainTexture;
        // Renders the probe every frame, so reflections follow texture changes.
        probe.RenderProbe();
    }

   
}
