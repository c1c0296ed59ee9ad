/*
 * Loads the language table from the game SQLite database into a dictionary keyed by id. It then
 * returns the text for a key in the language currently selected in NGUILocalization. readLangData
 * is registered as this manager's load step, and GetLanguageText needs that step to have run,
 * because the dictionary is null before it. Keys that are not found produce an "ERROR: " string
 * instead of throwing.
 */
using Script.Data.DNData;
using Script.Data.Manager.Base;
using System.Collections.Generic;
using UnityEngine;

namespace Script.Data.Manager
{
    public class LanguageDataManager : BaseDataManager<LanguageDataManager>
    {
        /// <summary>
        /// Null until readLangData runs, and emptied by clearData.
        /// </summary>
        Dictionary<int, LanguageData> langDataDic;

		public bool Debug = false;
		
        public LanguageDataManager()
            : base()
        {
        }

        protected override void setLoadEvent()
        {
            _setLoadEvent(readLangData, 1);
        }

        protected override void preLoad()
        {
        }

        protected override void addEvent()
        {
        }

        protected override void removeEvent()
        {
        }

        protected override void clearData()
        {
            if (langDataDic != null)
            {
                langDataDic.Clear();
            }
        }

        protected override void clearCachedData()
        {
        }

		void readLangData(ref float progress)
        {
            List<LanguageData> list = SQLiteManager.Instance.GameDatabase.ReadTable<LanguageData>();
            // If the table read returns null, the previous contents stay in place.
            if (null == list)
            {
                return;
            }


            int listCnt = list.Count;
            if (langDataDic == null)
            {
                langDataDic = new Dictionary<int, LanguageData>(listCnt);
            }
            else
            { 
                langDataDic.Clear();
            }

            int key;
            for (int i = 0; i < listCnt; ++i)
            {
                // Reports the fraction done before each row; for 1000 rows, row 250 reports 0.25.
                progress = (float)i / ((float)listCnt);

                if (null == list[i])
                {
                    continue;
                }
                key = list[i].id;

                // For duplicate ids, the first row is kept and later ones are logged and skipped.
                if (langDataDic.ContainsKey(list[i].id))
                {
                    Constants.LogError("중복된 데이터가 존재합니다 id = ", key);
                    continue;
                }

                langDataDic.Add(key, list[i]);
            }
        }

        public string GetLanguageText(int key)
        {			
			string str ;
			if(langDataDic.ContainsKey(key))
			{
				// NGUILocalization names its language after the loaded asset, so a name such as
				// "Korean" parses to SystemLanguage.Korean. Any language without its own column,
				// including a parse result that matches no case, falls back to english.
				SystemLanguage language = Constants.ToEnum<SystemLanguage>(NGUILocalization.instance.currentLanguage);
				switch(language){
				case SystemLanguage.Korean:
					str = langDataDic[key].korean;
					break;
				case SystemLanguage.Thai:
					str = langDataDic[key].thailand;
					break;
				case SystemLanguage.Vietnamese:
					str = langDataDic[key].vietnamese;
					break;
				case SystemLanguage.Indonesian:
					str = langDataDic[key].indonesian;
					break;
				case SystemLanguage.Japanese:
					str = langDataDic[key].japanese;
					break;
				default:
					switch(language){
						case SystemLanguage.Chinese:
							str = langDataDic[key].chinese;
							break;
						case SystemLanguage.French:
							str = langDataDic[key].french;
							break;
						default:
							str = langDataDic[key].english;
							break;
					}
					break;
				}
			}
			else
			{
				// A missing key 42 gives "ERROR: 42".
				str = "ERROR: " + key;
			}

			// Debug mode adds the "T: " prefix to error strings as well.
			if(Debug){
				str = "T: " + str;
			}
			return str;
        }
    }
}
