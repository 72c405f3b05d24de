/*
 * Builds a blurred fog texture every frame: fogCurrent goes through fogUpdateMaterial into
 * fogFound, then through a horizontal and a vertical blur pass into fogFinal. Start frees the two
 * output textures and publishes the area under the camera to all shaders.
 */
using UnityEngine;

public class FogCam : MonoBehaviour
{
    [SerializeField] private RenderTexture fogCurrent;
    [SerializeField] private RenderTexture fogFound;
    [SerializeField] private RenderTexture fogFinal;
    [SerializeField] private Material fogUpdateMaterial;

    private Material blurVMaterial;
    private Material blurHMaterial;
    [SerializeField] private Shader blurVShader;
    [SerializeField] private Shader blurHShader;
    // Start is called before the first frame update
    void Start()
    {
        // Frees the GPU resources of both outputs; Unity recreates them when they are next
        // written.
        fogFound.Release();
        fogFinal.Release();

        var cam = transform.GetComponent<Camera>();
        // Order is min x, max x, min z, max z, using orthographicSize as the half-extent on both
        // axes around the camera position.
        Vector4 bornes = new Vector4(
            transform.position.x - cam.orthographicSize,
            transform.position.x + cam.orthographicSize,
           transform.position.z - cam.orthographicSize,
            transform.position.z + cam.orthographicSize);
        Shader.SetGlobalVector("_Bornes", bornes);

        blurVMaterial = new Material(blurVShader);
        blurHMaterial = new Material(blurHShader);

    }

    // Update is called once per frame
    void Update()
    {
        // Intermediate target for the two-pass blur, allocated, released and destroyed every frame.
        RenderTexture tempo = new RenderTexture(1024, 1024, 24);
        Graphics.Blit(fogCurrent, fogFound, fogUpdateMaterial);
        // A horizontal pass followed by a vertical pass forms a two-pass separable blur.
        Graphics.Blit(fogFound, tempo, blurHMaterial);
        Graphics.Blit(tempo, fogFinal, blurVMaterial);
        tempo.Release();
        Destroy(tempo);

    }
}
