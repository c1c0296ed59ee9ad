/*
 * Extension methods that render a camera once into a newly made texture and return that texture.
 */
using UnityEngine;

public static class RenderTextureManager
{
    /// <summary>
    /// renderTexture을 그려준다.
    /// </summary>
    public static RenderTexture RenderTexture(this Camera cam,int width,int height)
    {
        RenderTexture renderTexture = null;

        renderTexture = NewRenderTexture(width, height);
        cam.targetTexture = renderTexture;
        if (renderTexture != null)
        {
            cam.Render();
        }

        return renderTexture;
    }

	public static RenderTexture RenderTextureOnce(this Camera cam,int width,int height)
    {
        RenderTexture renderTexture = null;

        renderTexture = NewRenderTexture(width, height);
        cam.targetTexture = renderTexture;
        if (renderTexture != null)
        {
            cam.Render();
        }
		// Unlike RenderTexture, which leaves the camera drawing into the texture, this detaches
		// the camera after one render.
		cam.targetTexture = null;

        return renderTexture;
    }

    public static RenderTexture NewRenderTexture(int width, int height)
    {
        RenderTexture renderTexture = new RenderTexture(width, height, 1);
        // HideAndDontSave keeps the texture through scene loads and out of unused-asset unloading,
        // so the caller has to release or destroy it.
        renderTexture.hideFlags = HideFlags.HideAndDontSave;
        renderTexture.generateMips = false;
        renderTexture.format = RenderTextureFormat.ARGB32;
        renderTexture.filterMode = FilterMode.Trilinear;
        renderTexture.anisoLevel = 4;
        return renderTexture;
    }
}
