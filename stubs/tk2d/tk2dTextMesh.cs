// Replacement for the 2D toolkit's text mesh: only the members the game calls. Setting text keeps
// it pending and ForceBuild commits it as the shown text, as the toolkit rebuilds its mesh.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string _text = "";
	string shownText = "";

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	/// <summary>Builds the text now instead of at the end of the frame.</summary>
	public void ForceBuild()
	{
		shownText = _text;
	}

	void LateUpdate()
	{
		// Pending changes are built at the end of the frame, as the toolkit does.
		if (shownText != _text) shownText = _text;
	}
}
