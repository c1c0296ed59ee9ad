/*
 * Reveals a UILabel's text one character per step in a coroutine, paced by charsPerSecond.
 * StopEffect cancels the reveal and shows the whole text. IsEndTyping is true only while the
 * coroutine is running.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UILabel))]
public class TypingEffect : MonoBehaviour
{
    /// <summary>
    /// How many characters will be printed per second.
    /// </summary>
    [SerializeField]
    public int charsPerSecond = 20;

    UILabel mLabel;
    string mText;
    int mOffset = 0;
    float mNextChar = 0f;
    bool isEndTyping = false;

    public bool IsEndTyping
    {
        get { return isEndTyping; }
    }

    void Awake()
    {
        mLabel = GetComponent<UILabel>();
        // Turning off encoding and symbols makes each partial substring display as raw characters
        // instead of being parsed.
        mLabel.supportEncoding = false;
        mLabel.symbolStyle = NGUIText.SymbolStyle.None;
    }

    public void StartEffect()
    {
        // This prevents a second coroutine from starting while one is already typing.
        if(!this.IsEndTyping)
            StartCoroutine ("typingEffect");
    }

    public void StopEffect()
    {
        if(this.IsEndTyping)
        {
            StopCoroutine("typingEffect");
            mLabel.text = mText;
            isEndTyping = false;
        }
    }

    IEnumerator typingEffect()
    {
        this.isEndTyping = true;
        mOffset = 0;
        mNextChar = 0f;
        while (mOffset < mText.Length)
        {
            if (mNextChar <= Time.time)
            {
                // Clamping to at least 1 avoids dividing by zero. At 20 chars per second the delay
                // is 0.05 s, but at most one character appears per frame.
                charsPerSecond = Mathf.Max (1, charsPerSecond);
                float delay = 1f / charsPerSecond;
                mNextChar = Time.time + delay;
                mLabel.text = mText.Substring (0, ++mOffset);
            }
            yield return null;
        }
        this.isEndTyping = false;
    }
}
