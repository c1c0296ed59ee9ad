/*
 * Entry UI for the league. On init it opens the title and tab windows, resets the click gate and
 * the league number, and listens for the league battle start reply until it is destroyed. A
 * successful reply preloads the opponent's item data, builds the opponent's battle info, updates
 * dia and starts a staged scene load. The AI opponent is created at fade-out, and at fade-in the
 * battle UIs replace the world map and league UIs. A failed reply shows the server's message.
 */
using System.Collections.Generic;
using UnityEngine;
using Script.Data.Enum;
using Script.UI.Base;
using Script.GameSystem.Manager;
using Sfs2X.Entities.Data;
using Script.Data.Manager;
using Script.UI.MessageBox;
using Script.UI.WorldMap;
using Script.UI.Battle;
using Script.UI.CharacterInformation;

namespace Script.UI.League
{
    public class LeagueUIManager : UIManagerSingleton<LeagueUIManager>
    {
        /// <summary>
        /// 클릭 가능 체크
        /// </summary>
        public bool IsClickAble { get; set; }
        /// <summary>
        /// 리그 번호
        /// </summary>
        public int LeagueNo { get; set; }
        /// <summary>
        /// 리그 등급
        /// </summary>
        public E_LeagueGradeType LeagueGrade { get; set; }
        
        protected override void init()
        {
            IsClickAble = true;
            LeagueNo = -1;

            GetWindow<LeagueTitleWindow>().ShowWindow();
            GetWindow<LeagueTabWindow>().ShowWindow();

            // Paired with RemoveEvent in destroy so the handler does not stay registered after the
            // manager is gone.
            Protocol.LEAGUE_BATTLE_START.AddEvent(onLeagueBattleStart);            
        }

        protected override void destroy()
        {
            Protocol.LEAGUE_BATTLE_START.RemoveEvent(onLeagueBattleStart);
        }

        protected override void __setVisible(bool visible)
        {
            
        }
        /// <summary>
        /// 대전 전투 시작
        /// </summary>
        private void onLeagueBattleStart(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // Key "1" holds the opponent character; keys "7" and "8", and key "4" of each
                // entry in array "14", are read as item codes.
                ISFSObject characterInfo = sfsObject.GetSFSObject("1");

                List<int> itemCodeList = new List<int>();
                itemCodeList.Add(characterInfo.GetInt("7"));
                itemCodeList.Add(characterInfo.GetInt("8"));

                if (characterInfo.ContainsKey("14"))
                {
                    ISFSArray array = characterInfo.GetSFSArray("14");
                    for (int i = 0; i < array.Count; i++)
                    {
                        itemCodeList.Add(array.GetSFSObject(i).GetInt("4"));
                    }
                }
                // The collected codes are read into the item data manager before the battle info
                // is created from the same object.
                NonCreateSingleton<ItemDataManager>.Instance.ReadItemList(itemCodeList);
                
                DCharBattleInfo battleInfo = new DCharBattleInfo(characterInfo);

                // 비용 남은 다이아
                if (sfsObject.ContainsKey("2"))
                {
                    // Key "2" is optional; when present, it overwrites the locally saved dia.
                    SaveDataManager.Instance.SaveData.Dia = sfsObject.GetInt("2");
                }

                // Both handlers are added before LoadLeagueStage starts the fade. battleInfo is
                // captured now, while LeagueGrade is read only when the callback runs.
                LoadingManager.OnFadeOutEnd += delegate
                {
                    PvPScene.Instance.CreateAIPlayer(battleInfo, LeagueGrade);
                };

                LoadingManager.OnFadeInEnd += delegate
                {
                    // Clicks are re-enabled and the battle UIs are created before the world map
                    // and league UIs are destroyed, with this manager destroyed last.
                    IsClickAble = true;
                    UIManagerBase<LeagueBattleUIManager>.CreateUI();
                    UIManagerBase<BattleUIManager>.CreateUI();
                    UIManagerSingleton<WorldMapUIManager>.DestroyUI();
                    UIManagerSingleton<LeagueUIManager>.DestroyUI();
                };
                LoadingManager.Instance.LoadLeagueStage(E_FADE_EFFECT.FadeInOut);
            }
            else
            {
                // On failure, clicks are allowed again and the server message is shown.
                IsClickAble = true;
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }
    }
}
