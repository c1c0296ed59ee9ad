/*
 * FindComponent with a title label field; its Find override has an empty body.
 */
namespace Script.UI.Guild
{
    using Script.UI.Base;
    using UnityEngine;

    public class UIGuildSkillTree : FindComponent
    {
        private UILabel labelTitle;

        public override void Find()
        {
        }
    }
}
