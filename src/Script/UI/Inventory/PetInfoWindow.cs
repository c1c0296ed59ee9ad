/*
 * Shows the equipped pet: a level and name label, its skills, a notice that depends on whether any
 * pet is owned, and a 3D model rendered by petCamera into a RenderTexture shown by petView.
 * updateData does the work; it runs on localisation and from UpdateWindow, which does nothing
 * while the window is hidden. The render texture is created on first need and destroyed with the
 * window, and the model is a child of petPosition whose name is compared with the pet's icon to
 * decide whether to rebuild it.
 */
using System;
using System.Text;
using UnityEngine;
using Script.UI.Base;
using Script.UI.Common;
using Script.Data;
using Script.Data.Enum;
using Script.Data.Item;
using Script.GameSystem.Manager;

namespace Script.UI.Inventory
{
	public class PetInfoWindow : WindowObject
	{
		UIButtonHelper btnLibrary;
		UILabel labelPetInfo;
		EquipSlotHelper mEquipSlotPet;
		UIPetSkill petSkills;
		GameObject goBuyPetInfo;
		UILabel labelNotice;
		UILabel labelDescript;

		UITexture petView;
		Camera petCamera;
		RenderTexture renderTexture;
		Transform petPosition;

		/// <summary>
		/// Reused for the label text and reset with Length = 0 before each build.
		/// </summary>
		StringBuilder sb = new StringBuilder();

		/// <summary>
		/// Forwards to the equip slot, so it must be set after init has assigned mEquipSlotPet.
		/// </summary>
		public Action<DCharItem> onClickedItemInfo
		{
			set { mEquipSlotPet.onClickedItemInfo = value; }
		}

		protected override void init()
		{
			btnLibrary = GetUIContainer.Get<UIButtonHelper>("btnLibrary");
			labelPetInfo = GetUIContainer.Get<UILabel>("LabelPetInfo");
			mEquipSlotPet = GetUIContainer.Get<EquipSlotHelper>("mEquipSlotPet");
			petSkills = GetUIContainer.Get<UIPetSkill>("petSkills");
			goBuyPetInfo = GetUIContainer.Get<Transform>("buyPetInfo").gameObject;
			labelNotice = GetUIContainer.Get<UILabel>("labelNotice");
			labelDescript = GetUIContainer.Get<UILabel>("labelDescript");

			EventDelegate.Add(btnLibrary.onClick, onClickedBtnLibrary);

			petView = GetUIContainer.Get<UITexture>("PetView");
			petCamera = GetUIContainer.Get<Camera>("PetCamera");
			petPosition = GetUIContainer.Get<Transform>("PetPosition");
			petCamera.gameObject.SetActive(false);
		}

		protected override void destroy()
		{
			if (renderTexture != null)
			{
				GameObject.Destroy(renderTexture);
			}
		}

		protected override void overrideShowWindow(bool show)
		{
			if (show == true)
			{
				mEquipSlotPet.SetActive(true);
                // Each showing turns the model anchor back to face the camera at 180° around Y.
                petPosition.eulerAngles = new Vector3(0f, 180f, 0f);
			}
		}

		protected override void onLocalize()
		{
			btnLibrary.LocalKey = E_LocalizeKey.A438;
			labelDescript.text = LocalUtil.ToText(E_LocalizeKey.A515);

			updateData();
		}

		void onClickedBtnLibrary()
		{
			LocalUtil.ShowNotice(E_LocalizeKey.A424);
		}

		public void UpdateWindow()
		{
			if (IsShow == false)
				return;

			mEquipSlotPet.SetActive(true);
			updateData();
		}

		void updateData()
		{
			// Reads the manager with the same null check used on the next line.
			labelNotice.text = NonCreateSingleton<InventoryManager>.Instance == null || NonCreateSingleton<InventoryManager>.Instance.PetItemList.Count <= 0 ? 
				LocalUtil.ToText(E_LocalizeKey.A514) : LocalUtil.ToText(E_LocalizeKey.A634);

			DCharItem petInfo = NonCreateSingleton<InventoryManager>.Instance == null ? null : NonCreateSingleton<InventoryManager>.Instance.GetEquipItem(ItemPos.PET);

			if (petInfo == null)
				labelPetInfo.text = string.Empty;
			else
			{
				sb.Length = 0;
				// NGUI colour markup; for example, level 3 gives "[fe8713]Lv3[-] " followed by the
				// pet's name.
				sb.Append("[fe8713]").Append("Lv").Append(petInfo.base_value1).Append("[-] ").Append(petInfo.mItem.Name);
				labelPetInfo.text = sb.ToString();
			}

			petSkills.SetPetSkill(petInfo);

			// The buy prompt appears only when no pet is equipped.
			CustomUtils.SetActive(goBuyPetInfo, petInfo == null);

			string icon = petInfo != null ? petInfo.mItem.icon : string.Empty;

			// With no equipped pet, any leftover model is removed and the render setup is left as
			// it is.
			if (icon == string.Empty)
			{
				if (petPosition.childCount > 0)
				{
					GameObject.Destroy(petPosition.GetChild(0).gameObject);
				}
				return;
			}

			if (renderTexture == null)
			{
				// Created once at 1024×1024; later calls reuse it until destroy releases it.
				renderTexture = RenderTextureManager.RenderTexture(petCamera, 1024, 1024);
				petView.mainTexture = renderTexture;
				petCamera.gameObject.SetActive(true);
			}

			// A child named other than the current icon is replaced, with the anchor rotation
			// reset; otherwise CreatePetUI is called with no removal.
			if (petPosition.childCount > 0 && icon != petPosition.GetChild(0).name)
			{
				GameObject.Destroy(petPosition.GetChild(0).gameObject);
                petPosition.eulerAngles = new Vector3(0f, 180f, 0f);
				NonCreateSingleton<PetManager>.Instance.CreatePetUI(icon, petPosition);
			}
			else
			{
				NonCreateSingleton<PetManager>.Instance.CreatePetUI(icon, petPosition);
			}
		}
	}

}
