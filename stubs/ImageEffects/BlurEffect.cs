// Plain stand-in for the standard-assets BlurEffect image effect: a camera component that keeps
// its shader, spread and iteration count; the stand-in draws nothing, so nothing is blurred.
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
	/// <summary>Blur iterations: more is blurrier and slower.</summary>
	public int iterations = 3;

	/// <summary>Blur spread for each iteration.</summary>
	public float blurSpread = 0.6f;

	/// <summary>The shader that does the blur.</summary>
	public Shader blurShader;
}
