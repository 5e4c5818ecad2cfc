/*
 * Scrolls one material's texture offset at uvAnimationRate units per second; (1,0) at 60 fps adds
 * about 0.0167 to x each frame.
 */
using UnityEngine;

public class ScrollingUVs : MonoBehaviour {
    public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
    public string textureName = "_MainTex";
    public int materialIndex;
 
    Vector2 uvOffset = Vector2.zero;
 
    void LateUpdate() 
    {
        // The offset keeps accumulating while the renderer is disabled, so scrolling resumes at
        // the advanced position.
        uvOffset += (uvAnimationRate * Time.deltaTime);
        if(renderer.enabled)
        {
            renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
        }
    }
}
