/*
 * Builds the guild creation screen. init collects four scrollable groups of emblem selectors: icon
 * design, background design, icon color and background color. It numbers each selector from 1 in
 * child order and hooks it so that a selection writes one field of the shared guildEmblemData and
 * redraws the guildEmblem preview. The Random button turns on one random selector per group, and
 * the same selection events carry that choice into the data. Showing the window re-sorts the
 * groups and resets all four numbers to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Script.UI.Common;
using Script.Data.Enum;
using Script.UI.Base;

namespace Script.UI.Guild{
    public class GuildCreateWindow : WindowObject{
		UIButtonHelper btnRandom, btnCreate;
		UIInput inputGuildName, inputGuildIntro;
		GuildEmblem guildEmblem;

		/// <summary>
		/// The selector lists are filled in init in child order, so index k holds the selector
		/// numbered k + 1, and onClickRandom picks from them by index.
		/// </summary>
		List<GuildEmblemDesignSelecter> iconDesignList = new List<GuildEmblemDesignSelecter>();
		List<GuildEmblemColorSelecter>	iconColorList = new List<GuildEmblemColorSelecter>();
		List<GuildEmblemDesignSelecter>	bgDesignList = new List<GuildEmblemDesignSelecter>();
		List<GuildEmblemColorSelecter>	bgColorList = new List<GuildEmblemColorSelecter>();
		/// <summary>
		/// This list is kept so that overrideShowWindow can re-sort every group each time the
		/// window is shown.
		/// </summary>
		List<UIWrapContentAdvancedTwo> contentList = new List<UIWrapContentAdvancedTwo>();

		/// <summary>
		/// All four selector callbacks share this one instance. Each callback changes one field and
		/// passes the whole object to guildEmblem.SetData, so the other three choices persist.
		/// </summary>
		GuildEmblemData guildEmblemData = new GuildEmblemData();

        protected override void init()
        {
			btnRandom 		= GetUIContainer.Get<UIButtonHelper>("btnRandom");
			btnCreate		= GetUIContainer.Get<UIButtonHelper>("btnCreate");

			inputGuildName	= GetUIContainer.Get<UIInput>("inputGuildName");
			inputGuildIntro	= GetUIContainer.Get<UIInput>("inputGuildIntro");

			guildEmblem		= GetUIContainer.Get<GuildEmblem>("guildEmblem");

			UIWrapContentAdvancedTwo contentIconDesign	= GetUIContainer.Get<UIWrapContentAdvancedTwo>("IconDesignRoot");
			contentIconDesign.SortBasedOnScrollMovement();
			contentList.Add(contentIconDesign);
			Transform tfContentIconDesgin				= contentIconDesign.transform;
			// Every child of IconDesignRoot must carry a GuildEmblemDesignSelecter, or
			// GetComponent returns null and SetData throws. The first child gets number 1 and the
			// fifth gets number 5.
			for (int i = 0; i < tfContentIconDesgin.childCount; i++) {
				GuildEmblemDesignSelecter designSelelcterComp = tfContentIconDesgin.GetChild(i).GetComponent<GuildEmblemDesignSelecter>();
				designSelelcterComp.SetData(i + 1);
				// The lambda closes over this window's guildEmblemData field rather than a copy,
				// so the preview reflects the latest choice in every group.
				designSelelcterComp.OnChnageDesign += (no) => {					
					guildEmblemData.IconDesignNo	= no;
					guildEmblem.SetData(guildEmblemData);
				};

				iconDesignList.Add(designSelelcterComp);
			}

			UIWrapContentAdvancedTwo contentBgDesign	= GetUIContainer.Get<UIWrapContentAdvancedTwo>("BgDesignRoot");
			contentBgDesign.SortBasedOnScrollMovement();
			contentList.Add(contentBgDesign);
			Transform tfContentBgDesign					= contentBgDesign.transform;
			for (int i = 0; i < tfContentBgDesign.childCount; i++)
			{
				GuildEmblemDesignSelecter designSelelcterComp = tfContentBgDesign.GetChild(i).GetComponent<GuildEmblemDesignSelecter>();
				designSelelcterComp.SetData(i + 1);
				designSelelcterComp.OnChnageDesign += (no) => {					
					guildEmblemData.BgDesignNo	= no;
					guildEmblem.SetData(guildEmblemData);
				};
				bgDesignList.Add(designSelelcterComp);
			}

			UIWrapContentAdvancedTwo contentIconColor	= GetUIContainer.Get<UIWrapContentAdvancedTwo>("IconColorRoot");
			contentIconColor.SortBasedOnScrollMovement();
			contentList.Add(contentIconColor);
			Transform tfContentIconColor				= contentIconColor.transform;
			for (int i = 0; i < tfContentIconColor.childCount; i++) {
				GuildEmblemColorSelecter colorSelelcter	= tfContentIconColor.GetChild(i).GetComponent<GuildEmblemColorSelecter>();
				colorSelelcter.SetData(i + 1);
				colorSelelcter.OnChangeColor += (no) => {					
					guildEmblemData.IconColorNo	= no;
					guildEmblem.SetData(guildEmblemData);
				};
				iconColorList.Add(colorSelelcter);
			}

			UIWrapContentAdvancedTwo contentBgColor		= GetUIContainer.Get<UIWrapContentAdvancedTwo>("BgColorRoot");
			contentBgColor.SortBasedOnScrollMovement();
			contentList.Add(contentBgColor);
			Transform tfContentBgColor					= contentBgColor.transform;
			for (int i = 0; i < tfContentBgColor.childCount; i++) {
				GuildEmblemColorSelecter colorSelelcter	= tfContentBgColor.GetChild(i).GetComponent<GuildEmblemColorSelecter>();
				colorSelelcter.SetData(i + 1);
				colorSelelcter.OnChangeColor += (no) => {					
					guildEmblemData.BgColorNo	= no;
					guildEmblem.SetData(guildEmblemData);
				};
				bgColorList.Add(colorSelelcter);
			}

			EventDelegate.Add(btnRandom.onClick, onClickRandom);
			EventDelegate.Add(btnCreate.onClick, onClickCreate);
			
        }

        protected override void destroy()
        {
			
        }

        protected override void overrideShowWindow(bool show)
        {
			foreach (UIWrapContentAdvancedTwo contentAdvancedTwo in contentList) {
				contentAdvancedTwo.SortBasedOnScrollMovement();

				// Each pass writes number 1 to all four parts and redraws the preview. After the
				// loop the emblem shows design 1 and color 1 for both icon and background, whether
				// show is true or false.
				guildEmblemData.IconDesignNo	= 1;
				guildEmblemData.IconColorNo		= 1;
				guildEmblemData.BgDesignNo		= 1;
				guildEmblemData.BgColorNo		= 1;
				guildEmblem.SetData(guildEmblemData);
			}
        }

        protected override void onLocalize()
        {
			GetUIContainer.Get<UILabel>("labelUIName").text			= LocalUtil.ToText(E_LocalizeKey.A1184);
			GetUIContainer.Get<UILabel>("labelDescription").text	= LocalUtil.ToText(E_LocalizeKey.A1185);
			btnRandom.ButtonText	= LocalUtil.ToText(E_LocalizeKey.A1186);
			btnCreate.ButtonText	= LocalUtil.ToText(E_LocalizeKey.A1184);

			inputGuildName.defaultText			= LocalUtil.ToText(E_LocalizeKey.A1187);
			inputGuildIntro.defaultText			= LocalUtil.ToText(E_LocalizeKey.A1188);

			GetUIContainer.Get<UILabel>("labelIconDesgin").text	= LocalUtil.ToText(E_LocalizeKey.A1189);
			GetUIContainer.Get<UILabel>("labelBGDesgin").text	= LocalUtil.ToText(E_LocalizeKey.A1190);
        }

		#region Event Listener
		void onClickRandom(){
			_playEffect(E_SoundPath.BtnSelect01);
			// Random.Range with int bounds excludes the max, so with 10 selectors the index runs
			// from 0 to 9, and an empty list gives index 0 and throws. Turning the toggle on fires
			// the selector's onChange hook, which updates guildEmblemData just as a manual pick
			// does.
			iconDesignList[Random.Range(0, iconDesignList.Count)].ToggleValueTrue();
			iconColorList[Random.Range(0, iconColorList.Count)].ToggleValueTrue();
			bgDesignList[Random.Range(0, bgDesignList.Count)].ToggleValueTrue();
			bgColorList[Random.Range(0, bgColorList.Count)].ToggleValueTrue();
		}

		void onClickCreate(){
			_playEffect(E_SoundPath.BtnSelect01);
		}

		#endregion
    }
}
