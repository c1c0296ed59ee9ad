/*
 * Writes the public NewOffset and NewTiling onto this renderer's material texture offset and scale
 * during Update, but only when a value differs from the last one applied.
 */
using UnityEngine;

public class AniMeshRendererUV : MonoBehaviour {

    private Material material;
    public Vector2 NewOffset = Vector2.zero;
    public Vector2 NewTiling = Vector2.zero;
    private Vector2 nowOffset = Vector2.zero;
    private Vector2 nowTiling = Vector2.zero;
    
    void Awake() {
        material = renderer.material;        
    }
    
    void Update() {
        // Both trackers start at zero, so a zero NewOffset or NewTiling is never pushed until it
        // changes.
        if (nowOffset != NewOffset) {
            material.mainTextureOffset = NewOffset;
            nowOffset = NewOffset;
        }
        
        if (nowTiling != NewTiling) {
            material.mainTextureScale = NewTiling;
            nowTiling = NewTiling;
        }
    }
}
