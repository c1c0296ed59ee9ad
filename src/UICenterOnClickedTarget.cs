using UnityEngine;

/// <summary>
/// This script, when attached to an object inside a scroll view, will automatically
/// move the scroll view relative to the target when clicked on.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Center Scroll View on Clicked Target")]
public class UICenterOnClickedTarget : MonoBehaviour
{
	/// <summary>
	/// The target to the scroll view that has to be low enough to contain the clicked target.
	/// </summary>
	public Transform Target;
	public bool Range = false;
	UIPanel panel;
	UIScrollView sv;
	public float min = -1076f;
	public float max = 130f;

	void OnClick()
	{
		if (Target == null)
			return;

		// Find the relevant scroll view in the object's parents
		getParentPanelWithScrollView(gameObject, out panel, out sv);
		
		if (panel == null || sv == null)
			return;
		
		// This object's offset from Target in Target's space. Subtracting it from the panel
		// position brings the object onto Target.
		Vector3 localOffset =Target.InverseTransformPoint(transform.position);

		// Offset
		Vector3 posV = panel.cachedTransform.localPosition;
		posV -= localOffset;
		// A locked axis keeps the panel's current coordinate.
		if(sv.canMoveHorizontally == false) {
		Vector3 notMove = panel.cachedTransform.localPosition;
		posV.x = notMove.x;
		}
		if(sv.canMoveVertically == false)
		posV.y = panel.cachedTransform.localPosition.y;
		// Both movable axes are clamped to the same min..max. With the defaults, a y of -1200
		// becomes -1076.
		if(Range) {
			if(sv.canMoveHorizontally) {
				if(posV.x<min)
					posV.x = min;
				if(posV.x>max)
					posV.x = max;
			}
			if(sv.canMoveVertically){
				if(posV.y<min)
					posV.y = min;
				if(posV.y>max)
					posV.y = max;
			}
		}
		SpringPanel.Begin(panel.cachedGameObject, posV, 6);
	}
    /// <summary>
    /// Finds the nearest object, this one or a parent, holding both a UIPanel and a UIScrollView.
    /// If none is found, OnClick ignores the click.
    /// </summary>
    void getParentPanelWithScrollView(GameObject go, out UIPanel panel, out UIScrollView sv)
    {
        go = gameObject;
        panel = go.GetComponent<UIPanel>();
        sv = go.GetComponent<UIScrollView>();
        if (panel == null || sv == null) {
            for (Transform t = go.transform.parent; t != null && (panel == null || sv == null); t = t.parent) {
                go = t.gameObject;
                panel = go.GetComponent<UIPanel>();
                sv = (panel == null) ? null : go.GetComponent<UIScrollView>();
            }
        }
    }
}
