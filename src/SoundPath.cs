/*
 * Maps each handled E_SoundPath value to a sound resource path string through the GetPath
 * extension method. The paths are relative strings grouped under UI and Effect folders. Any value
 * without a case yields null.
 */
using UnityEngine;
using Script.Data.Enum;

static class SoundPath
{
    /// <summary>
    /// Called as an extension method: E_SoundPath.BtnTab01.GetPath() gives "UI/UI_Tab Button_01".
    /// </summary>
    public static string GetPath(this E_SoundPath path)
    {
        switch (path)
        {
            // The _Inside variants share their paths with the plain ones. BtnBack01_Inside and
            // BtnBack01 both give "UI/UI_Back Button_01", and BtnSelect01_Inside and BtnSelect01
            // both give "UI/UI_Select Button_01".
            case E_SoundPath.BtnBack01_Inside:
                return "UI/UI_Back Button_01";
            case E_SoundPath.BtnSelect01_Inside:
                return "UI/UI_Select Button_01";
            case E_SoundPath.BtnBack01:
                return "UI/UI_Back Button_01";
            case E_SoundPath.BtnMenu01:
                return "UI/UI_Menu Button_01";
            case E_SoundPath.PopUpOpen01:
                return "UI/UI_PopUp Opne_01";
            case E_SoundPath.BtnSelect01:
                return "UI/UI_Select Button_01";
            case E_SoundPath.BtnTab01:
                return "UI/UI_Tab Button_01";
            // For S1 through S32, the returned path is the only thing in this file that ties each
            // value to a sound, so check the string before reusing a value elsewhere.
            case E_SoundPath.S1:
                return "Effect/Mission/Effect_Box Pick Up_01";
            case E_SoundPath.S2:
                return "Effect/UI/Effect_Card Opne_01";
            case E_SoundPath.S3:
                return "UI/UI_Change Button_01";
            case E_SoundPath.S4:
                return "UI/UI_Initialization_01";
            case E_SoundPath.S5:
                return "UI/UI_Missionsuccess_01";
            case E_SoundPath.S6:
                return "UI/UI_MissionFail_01";
            case E_SoundPath.S7:
                return "Effect/UI/Effect_Big Success_01";
            case E_SoundPath.S8:
                return "Effect/UI/Effect_Char Level Up_01";
            case E_SoundPath.S9:
                return "Effect/UI/Effect_Enchant_01";
            case E_SoundPath.S10:
                return "Effect/UI/Effect_Enchant Success_01";
            case E_SoundPath.S11:
                return "Effect/UI/Effect_Item Dismantle_01";
            case E_SoundPath.S12:
                return "Effect/UI/Effect_Mola Box Open_01";
            case E_SoundPath.S13:
                return "Effect/UI/Effect_Roulette Open_01";
            case E_SoundPath.S14:
                return "Effect/UI/Effect_Roulette Loop_01";
            case E_SoundPath.S15:
                return "Effect/UI/Effect_Roulette Loop_02";
            case E_SoundPath.S16:
                return "Effect/UI/Effect_Roulette Loop_03";
            case E_SoundPath.S17:
                return "Effect/UI/Effect_Roulette Loop_04";
            case E_SoundPath.S18:
                return "Effect/UI/Effect_Character Choice_01";
            case E_SoundPath.S19:
                return "Effect/Mission/Effect_Boss Die_01";
            case E_SoundPath.S20:
                return "Effect/Mission/Effect_Boss_Die_02";
            case E_SoundPath.S21:
                return "Effect/UI/Effect_Roulette result_01";
            case E_SoundPath.S22:
                return "Effect/Mission/Effect_Fever Strart_01";
            case E_SoundPath.S23:
                return "Effect/Mission/Effect_Fever End_01";
            case E_SoundPath.S24:
                return "Effect/UI/Effect_promotion_01";
            case E_SoundPath.S25:
                return "Effect/UI/Effect_Option Fail_01";
            case E_SoundPath.S26:
                return "Effect/UI/Effect_Dimension Open_01";
            case E_SoundPath.S27:
                return "Effect/UI/Effect_Dimension In_01";
            // S28, S29 and S30 point to hit sounds in the Knight, Thief and Wizard character
            // folders.
            case E_SoundPath.S28:
                return "Effect/Character/Knight/Fig_Hit_01";
            case E_SoundPath.S29:
                return "Effect/Character/Thief/Rog_Hit_01";
            case E_SoundPath.S30:
                return "Effect/Character/Wizard/Mag_Hit_01";
            case E_SoundPath.S31:
                return "Effect/UI/Effect_Key Box Open_01";
                case E_SoundPath.S32:
                return "Effect/UI/Effect_Card Change_01";




        }


        // Values without a case fall through to null, so callers need to handle a missing path.
        return null;
    }
}
