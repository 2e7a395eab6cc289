/*
 * Turns off shadow casting and shadow receiving on this object's renderer once, at start.
 */
using UnityEngine;


public class DisableOcclusionCulling : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        GetComponent<Renderer>().receiveShadows = false;
    }
}
