/*
 * Guild information window. init looks up by name the emblem, the labels for name, master, level,
 * points, rank and member count, the experience slider, the introduction input, the leave and join
 * buttons, and the scroll panel. The lookups only cache these widgets, and the show, localize and
 * destroy overrides add nothing.
 */
using UnityEngine;
using Script.UI.Common;
using Script.UI.Base;

namespace Script.UI.Guild{
    public class GuildInfoWindow : WindowObject {
		GuildEmblem guildEmblem;
		UILabel labelGuildName, labelGuildMasterName, labelGuildLevel;
		UILabel labelGuildPoint, labelGuildRank, labelGuildMemberCount;
		UISlider sliderGuildExp;
		UIInput inputGuildIntro;
		UIButtonHelper btnOut, btnJoin;
		UIPanel scrollPanel;

        /// <summary>
        /// Lookup names do not always match the field names: the master label is found as
        /// "labelGuildMaster", the member count as "labelMemberCount" and the slider as "slider".
        /// </summary>
        protected override void init()
        {
			guildEmblem			= GetUIContainer.Get<GuildEmblem>("guildEmblem");
			labelGuildName		= GetUIContainer.Get<UILabel>("labelGuildName");
			labelGuildMasterName = GetUIContainer.Get<UILabel>("labelGuildMaster");
			labelGuildLevel		= GetUIContainer.Get<UILabel>("labelGuildLevel");
			labelGuildPoint		= GetUIContainer.Get<UILabel>("labelGuildPoint");
			labelGuildRank		= GetUIContainer.Get<UILabel>("labelGuildRank");
			labelGuildMemberCount	= GetUIContainer.Get<UILabel>("labelMemberCount");

			sliderGuildExp		= GetUIContainer.Get<UISlider>("slider");
			inputGuildIntro		= GetUIContainer.Get<UIInput>("inputGuildIntro");

			btnOut				= GetUIContainer.Get<UIButtonHelper>("btnOut");
			btnJoin				= GetUIContainer.Get<UIButtonHelper>("btnJoin");
			scrollPanel			= GetUIContainer.Get<UIPanel>("scrollPanel");
        }

        protected override void destroy()
        {
			
        }

        protected override void overrideShowWindow(bool show)
        {

        }

        protected override void onLocalize()
        {
			
        }

		void Init(){
			bool isNeedJoin	= true;			//test code

			if (isNeedJoin){
				btnOut.SetActive(true);
				btnJoin.SetActive(false);
				scrollPanel.bottomAnchor.Set(0f, 80f);
				inputGuildIntro.collider2D.enabled	= true;
			}
			else {
				btnOut.SetActive(false);
				btnJoin.SetActive(true);
				scrollPanel.bottomAnchor.Set(0f, 0f);
				inputGuildIntro.collider2D.enabled	= false;
			}
				
		}
    }
}
