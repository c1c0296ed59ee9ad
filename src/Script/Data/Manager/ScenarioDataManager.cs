/*
 * Loads the scenario tables from three XML text assets: preLoad reads each asset into a node list,
 * and the three parsers registered in setLoadEvent turn those lists into dictionaries, each
 * reporting progress through its ref parameter. Illustrations and characters are keyed by their
 * parsed id, while dialog lines are grouped into lists keyed by DialogSceneInfo. The getters hand
 * out these dictionaries, and GetScenarioDic regroups the dialog lists into the scene, mission and
 * area nesting that DialogManager reads. A parser whose node list is null returns without creating
 * its dictionary, so the matching getter then returns null.
 */
using System.Xml;
using System.Collections.Generic;
using Script.Data.Manager.Base;

namespace Script.Data.Manager
{
	public class ScenarioDataManager : BaseDataManager<ScenarioDataManager>
	{
        private const string PATH_OF_IN_GAME_ILLUST_DATA = "Data/Stage/InGameIllustData";
        private const string PATH_OF_DIALOG_CHARACTER_DATA = "Data/Stage/DialogCharacterData";
        private const string PATH_OF_DIALOG_DATA = "Data/Stage/DialogData";

		private XmlNodeList inGameIllustDataList;
		private XmlNodeList dialogCharacterDataList;
		private XmlNodeList dialogDataList;

		private Dictionary< int, ScenarioCharacterData > scenarioCharacterDic;
		private Dictionary< int, ScenarioIllustData > scenarioIllustDic;
		private Dictionary< DialogSceneInfo, List<DialogData> > dialogDic;

		//================================================
		// Constructor
		//================================================
		public ScenarioDataManager() : base() { }

		//================================================
		// Event Setting
		//================================================
		protected override void setLoadEvent()
		{
			// Each parser is registered with the same 1f argument; they read the node lists that
			// preLoad fills.
			_setLoadEvent( loadIllustData, 1f );
			_setLoadEvent( loadCharacterData, 1f );
			_setLoadEvent( loadDialodData, 1f );			
		}

		//================================================
		// Prepare Load
		//================================================
		protected override void preLoad()
		{
			// 초기화.
            UnityEngine.TextAsset textAsset;
			// One XmlDocument is reused for all three files: ChildNodes belongs to the root
			// element, which keeps its children after RemoveAll detaches it, so each saved list
			// stays usable when the next LoadXml refills doc.
			XmlDocument doc = new XmlDocument();

			// Ingame Illust Data
            textAsset = BundlePatchManager.Instance.ResourcesLoad<UnityEngine.TextAsset>(PATH_OF_IN_GAME_ILLUST_DATA);
            // A missing asset leaves its node list null, which makes the matching parser skip; a
            // found asset is unloaded as soon as its text is parsed.
            if (textAsset != null)
            {
                doc.LoadXml(textAsset.text);
                UnityEngine.Resources.UnloadAsset(textAsset);
                textAsset = null;

                inGameIllustDataList = doc.DocumentElement.ChildNodes;
                doc.RemoveAll();
            }

            // Dialog Character Data
            textAsset = BundlePatchManager.Instance.ResourcesLoad<UnityEngine.TextAsset>(PATH_OF_DIALOG_CHARACTER_DATA);
            if (textAsset != null)
            {
                doc.LoadXml(textAsset.text);
                UnityEngine.Resources.UnloadAsset(textAsset);
                textAsset = null;

                dialogCharacterDataList = doc.DocumentElement.ChildNodes;
                doc.RemoveAll();
            }

            // Dialog Data
            textAsset = BundlePatchManager.Instance.ResourcesLoad<UnityEngine.TextAsset>(PATH_OF_DIALOG_DATA);
            if (textAsset != null)
            {
                doc.LoadXml(textAsset.text);
                UnityEngine.Resources.UnloadAsset(textAsset);
                textAsset = null;

                dialogDataList = doc.DocumentElement.ChildNodes;
                doc.RemoveAll();
            }
		}

		//================================================
		// Event-related method
		//================================================
		protected override void addEvent() { }
		protected override void removeEvent() { }

		/// <summary>
		/// Empties the dictionaries but keeps the parsed node lists, so running the parsers again
		/// rebuilds from the same XML.
		/// </summary>
		protected override void clearData() 
		{
			if ( scenarioCharacterDic != null ) 
				scenarioCharacterDic.Clear();

			if ( scenarioIllustDic != null )
				scenarioIllustDic.Clear();

			if ( dialogDic != null )
				dialogDic.Clear();
		}
		protected override void clearCachedData() { }

		/// <summary>
		/// Ingame Illust Data를 Load.
		/// </summary>
		private void loadIllustData( ref float progress )
		{
            if (inGameIllustDataList == null)
                return;

            int count = inGameIllustDataList.Count;

            if ( scenarioIllustDic == null )
                scenarioIllustDic = new Dictionary<int, ScenarioIllustData>(count);

            scenarioIllustDic.Clear();

			// 데이터 Parsing
			for ( int i = 0; i < count; ++i )
			{
                // Progress is i / count before each node: with 4 nodes it reports 0, 0.25, 0.5 and
                // 0.75. An empty list skips the loop, so no division by zero happens.
                progress = (float)i / count;

				ScenarioIllustData data = new ScenarioIllustData(inGameIllustDataList[i]);
				
				// On a duplicate id the error is logged and the first entry is kept.
				if ( scenarioIllustDic.ContainsKey(data.id) )
					Constants.LogError("겹치는 Data가 존재합니다 : ID = ", data.id );
				else
					scenarioIllustDic.Add( data.id, data );

			}
		}

		/// <summary>
		/// Dialog Character Data를 Load.
		/// </summary>
		private void loadCharacterData( ref float progress )
		{
            if (dialogCharacterDataList == null)
                return;

            int count = dialogCharacterDataList.Count;

			if ( scenarioCharacterDic == null )
                scenarioCharacterDic = new Dictionary<int, ScenarioCharacterData>(count);
			
			scenarioCharacterDic.Clear();

			// 데이터 Parsing
			for ( int i = 0; i < count; ++i )
			{
				progress = (float)i / count;

                ScenarioCharacterData data = new ScenarioCharacterData(dialogCharacterDataList[i]);
				
				// Same rule as the illustration table: the first entry for an id wins, and later
				// ones are only logged.
				if ( scenarioCharacterDic.ContainsKey(data.id) )
					Constants.LogError("겹치는 Data가 존재합니다 : ID = ", data.id );
				else
					scenarioCharacterDic.Add( data.id, data );
			}
		}

		/// <summary>
		/// Dialog Data를 Load.
		/// </summary>
		private void loadDialodData(ref float progress)
		{
            if (dialogDataList == null)
                return;

            int count = dialogDataList.Count;

			if ( dialogDic == null )
                dialogDic = new Dictionary<DialogSceneInfo, List<DialogData>>();
			
			dialogDic.Clear();

			// 데이터 Parsing
			for ( int i = 0; i < count; ++i )
			{
				progress = (float)i / count;

                // The scene key is parsed from the same node as the line itself; lines whose keys
                // the dictionary treats as equal share one list, kept in XML order.
                DialogSceneInfo sceneInfo = new DialogSceneInfo(dialogDataList[i]);

				if ( !dialogDic.ContainsKey(sceneInfo) )
					dialogDic.Add( sceneInfo, new List<DialogData>() );

                dialogDic[sceneInfo].Add(new DialogData(dialogDataList[i]));
			}
		}

		//================================================
		// Getter/Setter
		//================================================
        public List<DialogData> GetDialogData(string sceneName, string missionName, string areaName)
        {
            // Builds a key from the three names to look up; returns null when no line uses them,
            // otherwise the stored list itself.
            DialogSceneInfo sceneInfo = new DialogSceneInfo(sceneName, missionName, areaName);

            if ( !dialogDic.ContainsKey(sceneInfo) )
				return null;
			else
                return dialogDic[sceneInfo];
        }

        /// <summary>
        /// Both return the live dictionaries, null until the matching parser has built them.
        /// </summary>
        public Dictionary<int, ScenarioCharacterData> GetCharacterDic() { return scenarioCharacterDic; }
        public Dictionary<int, ScenarioIllustData> GetIllustDic() { return scenarioIllustDic; }

        /// <summary>
        /// The dialogs by scene, then mission, then area, as DialogManager looks them up.
        /// </summary>
        public Dictionary<string, ScenarioData.Mission> GetScenarioDic()
        {
            // Built anew on each call, and the DialogData lists are shared with dialogDic rather
            // than copied. Example: keys (S, M, A) and (S, M, B) give one scene S whose MissionDic
            // holds M, whose AreaDic holds A and B.
            var scenarioDic = new Dictionary<string, ScenarioData.Mission>();
            foreach (KeyValuePair<DialogSceneInfo, List<DialogData>> pair in dialogDic)
            {
                if (!scenarioDic.ContainsKey(pair.Key.SceneName))
                    scenarioDic.Add(pair.Key.SceneName, new ScenarioData.Mission());
                Dictionary<string, ScenarioData.Area> missionDic = scenarioDic[pair.Key.SceneName].MissionDic;
                if (!missionDic.ContainsKey(pair.Key.MissionName))
                    missionDic.Add(pair.Key.MissionName, new ScenarioData.Area());
                // Assigned with the indexer, so if two keys yield the same three names the later
                // pair's list replaces the earlier one.
                missionDic[pair.Key.MissionName].AreaDic[pair.Key.AreaName] = pair.Value;
            }
            return scenarioDic;
        }
	}
}
