using Script.UI.Base;
using UnityEngine;

namespace Script.UI.Tutorial
{
    /// <summary>
    /// Lifts a widget the tutorial points at above the tutorial's dark mask by giving it a panel
    /// drawn over the tutorial screen; at the tutorial's next step the widget goes back.
    /// </summary>
    public class UITutorialPanel : MonoBehaviour
    {
        private UIPanel addedPanel;
        private TutorialUIManager tutorial;

        public void Init()
        {
            tutorial = UIManagerSingleton<TutorialUIManager>.Instance;

            UIPanel panel = GetComponent<UIPanel>();
            if (panel == null)
            {
                panel = gameObject.AddComponent<UIPanel>();
                addedPanel = panel;
            }

            int depth = 0;
            if (tutorial != null)
            {
                foreach (UIPanel tutorialPanel in tutorial.GetComponentsInChildren<UIPanel>(true))
                    depth = Mathf.Max(depth, tutorialPanel.depth);
                tutorial.onNextStep += release;
            }
            panel.depth = depth + 1;
        }

        private void release()
        {
            if (tutorial != null)
                tutorial.onNextStep -= release;
            tutorial = null;

            if (addedPanel != null)
                Destroy(addedPanel);
            Destroy(this);
        }

        private void OnDestroy()
        {
            if (tutorial != null)
                tutorial.onNextStep -= release;
        }
    }
}
