/*
 * Picks a width and height from an aspect-ratio table that matches the current screen and applies
 * it once, on Awake. If the object has a UILabel, the values go to the label's dimensions;
 * otherwise they go to the transform's local scale. Sorting by ratio in ascending order lets the
 * first entry whose ratio is at least the screen's count as the closest fit.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ResizeWidget : MonoBehaviour
{
    [System.Serializable]
    public class Size
    {
        public float ratio;
        public int width;
        public int height;
    }
    public List<Size> sizeList = new List<Size>();

    private UILabel mLabel;
    private Transform mTrans;
    public bool resize=false;

	void Awake ()
	{
        mLabel = GetComponent<UILabel>();
        mTrans = transform;
        //sort from lower to higher
		sizeList.Sort(delegate(Size a, Size b) 
		{
			return a.ratio.CompareTo(b.ratio);
		});

        Resize();
	}

    void Resize()
    {
        float width = Screen.width;
        float height = Screen.height;
        float ratio = width / height;
        for (int i = 0; i < sizeList.Count; ++i)
        {
            Size s = sizeList[i];
            // On a 1920x1080 screen (ratio about 1.78) with entries 1.5 and 1.78, the second entry
            // is chosen. A 2.0 screen falls through to the last entry. An empty list changes
            // nothing, and a zero width or height leaves that dimension as it is.
            if (s.ratio >= ratio || i == (sizeList.Count - 1))
            {
                if (mLabel)
                {
                    if (s.width != 0)  mLabel.width = s.width;
                    if (s.height != 0) mLabel.height = s.height;
                }
                else
                {
                    Vector3 ls = mTrans.localScale;
                    if (s.width != 0)  ls.x = (float)s.width;
                    if (s.height != 0) ls.y = (float)s.height;
                    mTrans.localScale = ls;
                }
                break;
            }
        }
    }
}
