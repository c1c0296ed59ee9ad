/*
 * Returns a random line from the game tip text asset for the current language, prefixed with
 * "[TIP] ", or an empty string when the asset can't be loaded.
 */
using UnityEngine;
using static Constants;

namespace Script.Data.Manager
{
    public class GameTipDataManager : MonoBehaviour
    {
        const string PATH_OF_GAME_TIP = "Data/GameTip/GameTip";

      public string GetRandomText()
      {
          return readRandomData();
      }

      private string readRandomData()
      {
          var bundleData = Singleton<BundlePatchManager>.Instance.ResourcesLoad<TextAsset>(PATH_OF_GAME_TIP + "_" + OptionManager.Instance.Language);
          if (bundleData == null) return string.Empty;

          // Lines are split only on CRLF with blank ones dropped; the asset is unloaded once the
          // lines are copied.
          string[] charDatas = bundleData.text.Split(new string[] {"\r\n"}, System.StringSplitOptions.RemoveEmptyEntries);

          Resources.UnloadAsset(bundleData);
          bundleData = null;

          return "[TIP] " + charDatas[Random.Range(0, charDatas.Length)];
      }
    }
}
