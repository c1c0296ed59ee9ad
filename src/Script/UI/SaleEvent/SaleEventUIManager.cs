/*
 * Opens the season costume sale. init clears any earlier info, asks the server for the current
 * season costume and shows SaleEventWindow at once. The window is filled later, and only when the
 * SEASON_COSTUME reply carries its data under key "1". A failed request shows the server's message
 * in an OK box.
 */
using Script.UI.Base;
using System.Collections.Generic;

namespace Script.UI.SaleEvent
{
	public class SaleEventUIManager : UIManagerSingleton<SaleEventUIManager>
	{
		public DSeasonCostumeInfo SeasonCostumeInfo { get; private set; }

		public List<DGiftObject> GiftList = new List<DGiftObject>();

		protected override void init()
		{
			this.SeasonCostumeInfo = null;
			this.GetSeasonCostume();
			this.GetWindow<SaleEventWindow>().ShowWindow(true);
		}

		protected override void destroy()
		{
		}

		protected override void __setVisible(bool visible)
		{
		}

		private void GetSeasonCostume()
		{
			Protocol.SEASON_COSTUME.Send(Sfs2X.Entities.Data.SFSObject.NewInstance(), new Protocol.OnSFSEvent(this.onGetSeasonCostume));
		}

		private void onGetSeasonCostume(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				// A successful reply without key "1" leaves SeasonCostumeInfo null and the window
				// unfilled.
				if (sfsObject.ContainsKey("1"))
				{
					this.SeasonCostumeInfo = new DSeasonCostumeInfo(sfsObject.GetSFSObject("1"));
					this.GetWindow<SaleEventWindow>().SetData(this.SeasonCostumeInfo);
				}
			}
			else
			{
				Script.UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message, null, null, null);
			}
		}
	}
}
