/*
 * Holds player options, most of them saved in PlayerPrefs under the Mode member names or fixed
 * keys, and applies some of them right away. Volume setters forward to SoundManager, and the town
 * graphics setter adds or removes armor and pets on characters in town. Several getters depend on
 * game state, reading false in raids or without the matching VIP benefit. Auto attack, auto-lock,
 * skill side and IsImageOn live only in memory. Auto attack and quarter view changes are announced
 * through the two Action fields.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;
using Multi.Object;
using System.Collections.Generic;
using System.Text;

public class OptionManager : NonCreateSingleton<OptionManager>
{
    public enum E_TownGraphicMode
    {
        Low,
        Middle,
        High,
    }

    public enum Mode
    {
        BGMVolume,
        EffectVolume,
        AutoTargeting,
        PushAlarm,
        Graphic,
        Language,
    }
    
    /// <summary>
    /// Reads the saved value, 1.0 when unset, not SoundManager's value. The setter saves first and
    /// forwards only when a SoundManager exists.
    /// </summary>
    public float BGMVolume
    {
        get { return PlayerPrefs.GetFloat(OptionManager.Mode.BGMVolume.ToString(), 1.0f); }
        set
        {
            PlayerPrefs.SetFloat(OptionManager.Mode.BGMVolume.ToString(), value);
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.BGMVolume = value;
            }
        }
    }
    public float EffectVolume
    {
        get { return PlayerPrefs.GetFloat(OptionManager.Mode.EffectVolume.ToString(), 1.0f); }
        set
        {
            PlayerPrefs.SetFloat(OptionManager.Mode.EffectVolume.ToString(), value);
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.EffectVolume = value;
            }
        }
    }

    public bool AutoTargeting
    {
        get 
		{ 
			// In a raid this reads false whatever is saved. The setter still saves, so the choice
			// comes back outside raids.
			if(Script.GameSystem.Manager.LoadingManager.LevelIsRaid)
				return false;

			return (PlayerPrefs.GetInt(OptionManager.Mode.AutoTargeting.ToString(), 1) != 0); }
        set { PlayerPrefs.SetInt(OptionManager.Mode.AutoTargeting.ToString(), value ? 1 : 0); }
    }
    public bool IsAutoPotion
    {
        get
        {
            // Without the VIP auto-potion benefit the getter reads false, while the saved choice
            // stays untouched.
            if (!NonCreateSingleton<Script.GameSystem.Manager.VIPManager>.Instance.UsableAutoPotion)
                return false;
			return (PlayerPrefs.GetInt("AutoPotion", 1) != 0); 
		}
        set { PlayerPrefs.SetInt("AutoPotion", value ? 1 : 0); }
    }
    public bool PushAlarm
    {
        // Compared with == 1, so only a saved 1 reads as on; unset reads as on.
        get { return (PlayerPrefs.GetInt(OptionManager.Mode.PushAlarm.ToString(), 1) == 1); }
        set { PlayerPrefs.SetInt(OptionManager.Mode.PushAlarm.ToString(), value ? 1 : 0); }
    }

    /// <summary>
    /// Kept in memory only, false at start, and never saved.
    /// </summary>
    public bool IsImageOn
    {
        get;
        set;
    }

    public bool IsMissionAutoAttack
    {
        get
        {
            // Reading this without the VIP benefit also turns the runtime flag off, which fires
            // OnAutoAttackStateChange on each such read.
            if (!NonCreateSingleton<Script.GameSystem.Manager.VIPManager>.Instance.UseableAutoAttack)
            {
                IsAutoAttack = false;
                return false;
            }
            return (PlayerPrefs.GetInt("AutoAttack", 1) != 0);
        }

        set
        {
            // Sets the runtime flag, which fires the callback, then saves the choice.
            IsAutoAttack = value;
            PlayerPrefs.SetInt("AutoAttack", value ? 1 : 0);
        }
    }

    public System.Action<bool> OnAutoAttackStateChange;
    
    private bool isAutoAttack;
    /// <summary>
    /// Runtime state, reset on Start and on entering a town. The setter fires the callback on every
    /// assignment, even when the value does not change.
    /// </summary>
    public bool IsAutoAttack 
    { 
        get { return isAutoAttack; }
        set
        {
            isAutoAttack = value;
            if (OnAutoAttackStateChange != null)
                OnAutoAttackStateChange(isAutoAttack);
        }
    }

    /// <summary>
    /// Zero means no custom DPI: CustomDPI falls back to Screen.dpi and CustomDPIRatio to 1. With
    /// Screen.dpi 320 and customDPI 160, the ratio is 2.
    /// </summary>
    private float customDPI = 0f;
    public float CustomDPI
    {
        get
        {
            if (customDPI == 0f)
                return Screen.dpi;
            else
                return customDPI;
        }
    }
    
    public float CustomDPIRatio
    {
        get
        {
            if (customDPI == 0f)
                return 1f;
            else
                return (Screen.dpi / customDPI);
        }
    }
    
    private Vector2 defaultResolution = Vector2.zero;
    public Vector2 DefaultResolution
    {
        get
        {
            // Captured on first read and kept, so later screen size changes are not reflected.
            if (defaultResolution == Vector2.zero)
                defaultResolution = new Vector2(Screen.width, Screen.height);
            
            return defaultResolution;
        }
    }
    
    public E_TownGraphicMode TownGraphicMode
    {
		// Unset reads as 1, the Middle member.
		get { return Constants.ToEnum<E_TownGraphicMode>(PlayerPrefs.GetInt (OptionManager.Mode.Graphic.ToString (), 1)); }
        set
        {
            PlayerPrefs.SetInt(OptionManager.Mode.Graphic.ToString(), (int)value);
            
            // Only in a town level are the MultiTownManager characters with FriendData updated.
            // Low removes the armor child and pets. Middle keeps or creates armor but removes
            // pets. High keeps armor and creates a pet for anyone who has one equipped but none
            // spawned.
            if (Script.GameSystem.Manager.LoadingManager.LevelIsTown)
            {
                foreach (KeyValuePair<int, MultiCharacter> charObj in MultiTownManager.Instance.MultiCharDatas)
                {
                    if (charObj.Value.FriendData != null)
                    {
                        Transform armor = charObj.Value.FriendData.transform;
                        armor = armor.FindChild("armor");                        
                        if (armor != null)
                        {
                            if ((int)value <= 0)
                                Destroy(armor.gameObject);
                        }
                        else
                        {
                            if ((int)value >= 1)
                                CharacterManager.Instance.CreateMultiPlayerNext(charObj.Value.FriendData, charObj.Value.FriendData.gameObject, "Multi Player");
                        }

                        if (charObj.Value.FriendData.GetEquipPet() != null)
                        {
                            if ((int)value <= 1)
                                PetManager.Instance.DestroyPet(charObj.Value.FriendData.CharacterID, false);
                            else if (PetManager.Instance.GetPetAI(charObj.Value.FriendData.CharacterID, false) == null)
                                PetManager.Instance.CreatePet(charObj.Value.FriendData.CharacterID, charObj.Value.FriendData.GetEquipPet(), false);
                        }
                    }
                }
            }
        }
    }

    public string Language
    {
        get
        {
            return PlayerPrefs.GetString(OptionManager.Mode.Language.ToString(), string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(OptionManager.Mode.Language.ToString(), value);
        }
    }

    public string LanguageByCountry
    {
        get
        {
			// The saved name is converted to SystemLanguage; any language not listed here maps to
			// en.
			switch( Constants.ToEnum<SystemLanguage>( Language ) )
			{
				//CN
			case SystemLanguage.Chinese				:
				return "cn";
				//KR
			case SystemLanguage.Korean				:
				return "kr";
				//ID
			case SystemLanguage.Indonesian			:
				return "id";
				//TH
			case SystemLanguage.Thai				:
				return "th";
				//VN
			case SystemLanguage.Vietnamese			:
				return "vn";
				//JP
			case SystemLanguage.Japanese			:
				return "jp";
				//FR
			case SystemLanguage.French				:
				return "fr";

				//EN
			default									:break;
			}
            
            return "en";
        }
    }

    public string LanguageCode
    {
        get
        {
			// Returns language codes, which differ from LanguageByCountry for Chinese, Korean,
			// Vietnamese and Japanese; Korean gives ko here and kr there.
			switch( Constants.ToEnum<SystemLanguage>( Language ) )
			{
				//CN
			case SystemLanguage.Chinese				:
				return "zh";
				//KR
			case SystemLanguage.Korean				:
				return "ko";
				//ID
			case SystemLanguage.Indonesian			:
				return "id";
				//TH
			case SystemLanguage.Thai				:
				return "th";
				//VN
			case SystemLanguage.Vietnamese			:
				return "vi";
				//JP
			case SystemLanguage.Japanese			:
				return "ja";
				//FR
			case SystemLanguage.French				:
				return "fr";

				//EN
			default									:break;
			}

            return "en";
        }
    }

    /// <summary>
    /// Backed only by PlayerPrefs; unset reads as quarter view on.
    /// </summary>
    private bool isQuarterView
    {
        get { return PlayerPrefs.GetInt("QuarterView", 1) == 1; }
    }

    public Action OnChangedQuarterView;
    public bool IsQuarterView
    {
        get { return isQuarterView; }

        set
        {
            // Saves and fires OnChangedQuarterView only when the value actually changes.
            if (isQuarterView != value)
            {
                PlayerPrefs.SetInt("QuarterView", value ? 1 : 0);
                if (OnChangedQuarterView != null)
                    OnChangedQuarterView();
            }
        }
    }

    void Start()
    {
        // Starts with auto attack off, which also fires the callback.
        IsAutoAttack = false;
    }

    void OnLevelWasLoaded(int level)
    {
        // Entering a town turns auto attack off; other levels keep the current state.
        if (Script.GameSystem.Manager.LoadingManager.LevelIsTown)
        {
            IsAutoAttack = false;
        }
    }

    /// <summary>
    /// Kept in memory only; defaults to false.
    /// </summary>
    private bool autoLock = false;

    public void SetAutoLock(bool b)
    {
        autoLock = b;
    }

    public bool GetAutoLock()
    {
        return autoLock;
    }

    /// <summary>
    /// Kept in memory only; defaults to true.
    /// </summary>
    private bool skillOnRight = true;
    public void SetSkillOnRight(bool b)
    {
        skillOnRight = b;
    }

    public bool GetSkillOnRight()
    {
        return skillOnRight;
    }
}
