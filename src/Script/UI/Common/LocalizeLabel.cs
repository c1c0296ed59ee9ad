using UnityEngine;
using Script.Data.Enum;

namespace Script.UI.Common
{
    /// <summary>
    /// A view's label that no window fills: it shows the text of its key in the chosen language,
    /// and again after a change of language, as NPCLocalizeLabel does for the NPCs' names.
    /// </summary>
    public class LocalizeLabel : BaseLocalizeLabel
    {
        [SerializeField]
        UILabel label;
        [SerializeField]
        E_LocalizeKey key;

        protected override void onLocalize()
        {
            label.text = LocalUtil.ToText(key);
        }
    }
}
