using System;

using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.GoldShop;

namespace Script.UI.ContentsResult
{
	/// <summary>
	/// Shows over the workshop panels: a window that blocks input while a result plays and the
	/// result window itself. The panels reach it through the static calls.
	/// </summary>
	public class ContentsResultUIManager : UIManagerSingleton<ContentsResultUIManager>
	{
		/// <summary>
		/// The result window; it also keeps the soul counts taken before a decompose.
		/// </summary>
		public ResultWindow mResultWindow { get; private set; }

		private BlockWindow mBlockWindow;

		protected override void init()
		{
			mResultWindow = GetWindow<ResultWindow>();
			mBlockWindow = GetWindow<BlockWindow>();
		}

		protected override void destroy()
		{
		}

		protected override void __setVisible(bool visible)
		{
		}

		/// <summary>
		/// Blocks or frees all input of the screens beneath.
		/// </summary>
		public static void ShowBlockWindow(bool isShow)
		{
			if (!IsCreated || Instance.mBlockWindow == null)
				return;

			Instance.mBlockWindow.ShowAniWindow(isShow);
		}

		/// <summary>
		/// Shows the result of a workshop request. The item is the one the request produced or
		/// changed; without one (a decompose) the result is shown against a soul the decompose
		/// gave.
		/// </summary>
		public static void ShowResultWindow(ContentsShop.Data.E_ServerReceiveType receiveType, DCharItem itemInfo = null)
		{
			if (!IsCreated || Instance.mResultWindow == null)
				return;

			E_ServerReceiveType resultType;
			if (!Enum.TryParse(receiveType.ToString(), out resultType))
				return;

			if (itemInfo == null)
				itemInfo = getAnySoul();

			Instance.mResultWindow.SetData(resultType, itemInfo);
		}

		private static DCharItem getAnySoul()
		{
			if (InventoryManager.Instance == null)
				return null;

			Data.Enum.E_BasisItem[] souls = { Data.Enum.E_BasisItem.SOUL_S, Data.Enum.E_BasisItem.SOUL_A, Data.Enum.E_BasisItem.SOUL_B };
			for (int i = 0; i < souls.Length; i++)
			{
				DCharItem soul = InventoryManager.Instance.GetItem(Data.Enum.ItemPos.INVEN, Data.Enum.BasisType.GetItemID(souls[i]));
				if (soul != null)
					return soul;
			}
			return null;
		}
	}
}
