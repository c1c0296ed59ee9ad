/*
 * Turns a VIP level's benefits into numbered, color-tagged text lines and hands them to the base
 * list for display. When the given level is above the player's, each line is compared with the
 * player's own benefits, so that increases and newly gained benefits stand out.
 */
using Script.Data.Enum;
using Script.Data.VIP;
using Script.UI.Common;
using UnityEngine;
using System;
using Script.GameSystem.Manager;
using System.Collections.Generic;
using Script.Data.DNData;

namespace Script.UI.VIP.Sub
{
    public class BenefitsLabelList : UIIconLabelList
    {
        /// <summary>
        /// NGUI color tags; every line is closed with [-] to end its color.
        /// </summary>
        private const string TEXT_DEFAULT_COLOR = "[91856b]";
        private const string TEXT_COLOR1 = "[f4ebca]";
        private const string TEXT_WITH_NEW_COLOR = "[40b236]";

        public enum E_TextColor
        {
            Default_91856b,
            Color_f4ebca,
        }

        public E_TextColor textColor = E_TextColor.Default_91856b;

        /// <summary>
        /// Returns the tag for the textColor chosen in the inspector, falling back to the default
        /// tag for any other enum value.
        /// </summary>
        private string TextColor
        {
            get
            {
                switch (this.textColor)
                {
                    case E_TextColor.Default_91856b: return TEXT_DEFAULT_COLOR;
                    case E_TextColor.Color_f4ebca: return TEXT_COLOR1;
                }

                return TEXT_DEFAULT_COLOR;
            }
        }

        public void SetData(VIPBenefitsData nextData)
        {
            List<string> textList = new List<string>();
            // Numbering starts at 1 and follows the dictionary's enumeration order.
            int indexing = 0;

            // Null data yields a single line, numbered 1, with the no-benefits description.
            if (nextData == null)
            {
                ++indexing;
                textList.Add(TextColor + indexing + ". " + Data.Enum.VIPBenefitsType.NONE_BENEFITS.GetDescription(0) + "[-]");
            }
            else
            {
                VIPBenefitsData myVipBenefitsData = VIPManager.Instance.MyVIPBenefitsData;
                //혜택 구해옴
                int nextVipLevel = nextData.VIPLevel;
                //현재 레벨 구해옴
                int myVipLevel = myVipBenefitsData != null ? myVipBenefitsData.VIPLevel : 0;

                // Only a level above the player's is compared; the player's own level or a lower
                // one is listed plainly in the else branch.
                if (nextVipLevel > myVipLevel)
                {
                    foreach (var benefits in nextData.BenefitsDic)
                    {
                        ++indexing;
                        int val = benefits.Value;
                        // A benefit the player does not have yet is written entirely in the
                        // new-benefit color, its number included, instead of TextColor.
                        if (myVipBenefitsData != null && myVipBenefitsData.BenefitsDic.ContainsKey(benefits.Key))
                        {
                            //현재 혜택을 가지고 있다면 비교해서 더 적으면 색상 표시~
                            var showValue = myVipBenefitsData.BenefitsDic[benefits.Key];
                            // Example: the player has 5 and the next level gives 8, so the value
                            // is written as 5 followed by (+3) in the new-benefit color; an equal
                            // or lower value is shown as it is.
                            if (val > showValue)
                            {
                                string renewalTxt = showValue + TEXT_WITH_NEW_COLOR + "(+" + (val - showValue) + ")" + "[-]";
                                textList.Add(TextColor + indexing + ". " + benefits.Key.GetDescription(renewalTxt) + "[-]");
                            }
                            else
                            {
                                textList.Add(TextColor + indexing + ". " + benefits.Key.GetDescription(val) + "[-]");
                            }
                        }
                        else
                        {
                            //현재 혜택을 가지고 있지 않다면 그냥 텍스트로 등록하자
                            textList.Add(TEXT_WITH_NEW_COLOR + indexing + ". " + benefits.Key.GetDescription(val) + "[-]");
                        }
                    }
                }
                else
                {
                    foreach (var benefits in nextData.BenefitsDic)
                    {
                        ++indexing;
                        int val = benefits.Value;
                        textList.Add(TextColor + indexing + ". " + benefits.Key.GetDescription(val) + "[-]");
                    }
                }
            }

            base.SetTextList(textList);
        }

        public override void Find()
        {
            base.Find();
        }
    }
}
