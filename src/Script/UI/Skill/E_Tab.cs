/*
 * Skill screen tabs numbered 0 to 3, with Equip first.
 */
namespace Script.UI.Skill
{
    public enum E_Tab
    {
        Equip = 0,
        Active,
        Passive,
        Combo,
    }
}
