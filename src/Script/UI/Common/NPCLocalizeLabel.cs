/*
 * Fills four NPC name labels and a roulette label with localized text. Find can auto-wire those
 * labels by matching child object names against this type's field names through reflection.
 */
using UnityEngine;
using System.Reflection;

namespace Script.UI.Common
{
    public class NPCLocalizeLabel : BaseLocalizeLabel
    {

        [SerializeField]
        UILabel Amy;  // A220
        [SerializeField]
        UILabel Cindy; // A221
        [SerializeField]
        UILabel Gatto; // A222
        [SerializeField]
        UILabel Darby; // A223

        [SerializeField]
        UILabel Roulette;

        protected override void onLocalize()
        {
            Amy.text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A220);
            Cindy.text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A221);
            Gatto.text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A222);
            Darby.text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A223);
            Roulette.text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A691);
        }

        public override void Find()
        {
            foreach (Transform child in transform)
            {
                // Public and non-public instance fields are scanned, so the private serialized
                // labels are included.
                foreach (FieldInfo field in this.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    // Only unassigned fields are filled. GetValue returns object, so this is a
                    // plain reference check and not Unity's overloaded null test.
                    if (field.GetValue(this) == null)
                    {
                        // Substring match, so a child named "AmyName" fills Amy. Once a field is
                        // set, later children no longer replace it, so the first matching child
                        // wins.
                        if (child.name.Contains(field.Name))
                        {
                            field.SetValue(this, child.GetComponentInChildren<UILabel>());
                        }
                    }
                }
            }
        }
    }
}
