/*
 * Fills a fixed set of UILabel slots from a list of strings, one string per label, and blanks the
 * leftover labels.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFixedOptionList : MonoBehaviour
{

	public List<UILabel> FixedOptionList = new List<UILabel> ();

	public UIFixedOptionList ()
	{
	}

	public void SetTextList (List<string> textList)
	{
		// A null list counts as empty, so every label is blanked; strings beyond the label count
		// are ignored.
		int num = (textList != null) ? textList.Count : 0;
		for (int i = 0; i < this.FixedOptionList.Count; i++) {
			if (i < num) {
				this.FixedOptionList [i].transform.localScale = Vector3.one;
				this.FixedOptionList [i].text = textList [i];
			} else {
				// Unused labels stay active but get y scale -0.33 and empty text.
				this.FixedOptionList [i].transform.localScale = new Vector3 (1f, -0.33f, 1f);
				this.FixedOptionList [i].text = string.Empty;
			}
		}
	}

	public void SetActive (bool active)
	{
		base.gameObject.SetActive (active);
	}
}
