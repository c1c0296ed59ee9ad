/*
 * Loading panel of the title screen: it owns a label, a slider and a tips web view, and turns
 * stage progress into text like "label 3 / 10" plus a bar value. SetTotalProgress stores the
 * stage's text and counters, and SetSubProgress reuses them with a percentage suffix.
 * SetSavedPercent supplies the bar's base for the stage. Activating or deactivating the panel also
 * shows or hides the web view.
 */
namespace Script.UI.Title
{
    using Script.Data.Enum;
    using System.Text;
    using UnityEngine;

    public class UITitleLoading : MonoBehaviour
    {
        public bool IsShowWebView
        {
            get
            {
                return this.isShowWebView;
            }
        }

        private void Awake()
        {
            this.myGameObject            = base.gameObject;
            this.webviewManager            = this.myGameObject.AddComponent<WebViewManager>();
            // topLeft and bottomRight must be set before Awake runs, because they bound the tips
            // web view.
            this.webviewManager.Init("http://tips.game-portal.example/tip_toon/" + "?lang=" + NonCreateSingleton<OptionManager>.Instance.LanguageByCountry, this.topLeft.cachedTransform, this.bottomRight.cachedTransform);
        }

        public void CompleteLoading()
        {
            this.setProgress(1f);
        }

        /// <summary>
        /// Each localized text is looked up once and cached in a field; an empty result is looked
        /// up again on the next call. Types not listed get an empty label.
        /// </summary>
        private string getTextProcess(E_ProcessType processType)
        {
            switch (processType)
            {
                case E_ProcessType.DownloadData:
                    if (string.IsNullOrEmpty(this.textDownData))
                    {
                        this.textDownData = LocalUtil.ToText(E_LocalizeKey.A78);
                    }
                    return this.textDownData;

                case E_ProcessType.CheckAssetbundle:
                    if (string.IsNullOrEmpty(this.textCheckResource))
                    {
                        this.textCheckResource = LocalUtil.ToText(E_LocalizeKey.A138);
                    }
                    return this.textCheckResource;

                case E_ProcessType.LoadAnimation:
                    if (string.IsNullOrEmpty(this.textLoadResource))
                    {
                        this.textLoadResource = LocalUtil.ToText(E_LocalizeKey.A72);
                    }
                    return this.textLoadResource;

                case E_ProcessType.LoadData:
                    if (string.IsNullOrEmpty(this.textLoadData))
                    {
                        this.textLoadData = LocalUtil.ToText(E_LocalizeKey.A79);
                    }
                    return this.textLoadData;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns early when the state already matches, so the web view is toggled only on a real
        /// change.
        /// </summary>
        public void SetActive(bool isEnable)
        {
            if (this.myGameObject.activeSelf == isEnable)
            {
                return;
            }
            this.myGameObject.SetActive(isEnable);
            this.isShowWebView = isEnable;
            this.ShowWebview(isEnable);
        }

        public void SetSavedPercent(float savedPercent)
        {
            this.savedPercent = savedPercent;
        }

        public void SetSubProgress(E_ProcessType type, float progress)
        {
            // Truncates to a whole percent: 0.457 becomes 45, and anything below 0.01 becomes 0
            // and is ignored, leaving the previous text.
            int num = (int)(progress * 100f);
            if (num == 0)
            {
                return;
            }
            this.sb.Length = 0;
            if (type == E_ProcessType.CheckAssetbundle)
            {
                if (string.IsNullOrEmpty(this.textDownResource))
                {
                    this.textDownResource = LocalUtil.ToText(E_LocalizeKey.A139);
                }
                this.sb.Append(this.textDownResource);
                // Uses the counters stored by the last SetTotalProgress call.
                this.sb.Append(" ").Append(this.start).Append(" / ").Append(this.end);
            }
            else
            {
                this.sb.Append(this.savedLabel);
            }
            // Produces text like "<label>(...45%)".
            this.sb.Append("(...").Append(num).Append("%)");
            this.SetText(this.sb.ToString());
        }

        public void SetText(string text)
        {
            this.Label.text = text;
        }

        private void setProgress(float value)
        {
            this.Slider.value = value;
        }

        private void Start()
        {
            this.SetText(string.Empty);
            this.setProgress(0f);
        }

        public void SetTotalProgress(E_ProcessType type, int start, int end, float max)
        {
            // The step index is shown one-based: index 0 of 10 appears as "1 / 10" and counts as
            // one tenth of the stage.
            start++;
            this.start = start;
            this.end   = end;
            this.sb.Length = 0;
            this.sb.Append(this.getTextProcess(type)).Append(" ").Append(start).Append(" / ").Append(end);
            this.savedLabel = this.sb.ToString();
            this.SetText(this.savedLabel);
            // The label is already updated at this point, so end == 0 changes the text but leaves
            // the bar unchanged.
            if (end == 0)
            {
                Constants.LogError(new object[]
                {
                    "end value is ZERO"
                });
                return;
            }
            // Interpolates from the stage's base to its cap. Example: savedPercent 0.2, max 0.5,
            // step 3 of 10 gives 0.2 + 0.3 × 0.3 = 0.29.
            float value = this.savedPercent + (float)start / (float)end * (max - this.savedPercent);
            this.setProgress(value);
        }

        public void ShowWebview(bool isShow)
        {
            this.webviewManager.ShowWebView(isShow, true);
        }

        private GameObject myGameObject;

        public UISlider Slider;

        public UILabel Label;

        public UIWidget topLeft;

        public UIWidget bottomRight;

        private float savedPercent;

        private string savedLabel;

        private int start;

        private int end;

        private string textDownData;

        private string textLoadData;

        private string textLoadResource;

        private string textCheckResource;

        private string textDownResource;

        private WebViewManager webviewManager;

        private bool isShowWebView;

        /// <summary>
        /// One builder is shared by both progress methods and cleared with Length = 0 before each
        /// use.
        /// </summary>
        private StringBuilder sb = new StringBuilder();
    }
}
