using UnityEngine;

/// <summary>
/// The dark overlay in front of the main camera: the camera's fade clips animate alpha, and the
/// overlay's material follows it each frame.
/// </summary>
public class SceneDarkAlpha : MonoBehaviour
{
    public float alpha;
    [SerializeField]
    private string colorProperty = "_Color";

    private Renderer mRenderer;
    private float appliedAlpha = -1f;

    private void Awake()
    {
        mRenderer = GetComponent<Renderer>();
    }

    private void LateUpdate()
    {
        if (mRenderer == null || alpha == appliedAlpha)
            return;

        appliedAlpha = alpha;
        mRenderer.material.SetColor(colorProperty, new Color(0f, 0f, 0f, Mathf.Clamp01(alpha)));
    }
}
