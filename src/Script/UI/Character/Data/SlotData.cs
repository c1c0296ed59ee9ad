/*
 * Holds the widgets of one character slot and keeps them in step with the slot's state. IsLock and
 * IsBlank each hide the character transform and the summary info when set to true, so whichever
 * setter runs last decides their visibility. SetData fills in the name and level and then clears
 * the blank state. The optional lock objects are changed only when they are assigned.
 */
using UnityEngine;

namespace Script.UI.Character.Data
{
    public class SlotData : MonoBehaviour
    {
        public UILabel labelName;
        public UILabel labelLevel;
        public Transform CharTF;
        public TweenAlpha tweenAlpha;
        public UIButton button;
        public GameObject goSlotOpenEffect;

        [SerializeField]
        private GameObject goLockIcon;
        [SerializeField]
        private GameObject goLockEffect;
        [SerializeField]
        private GameObject goSimpleInfo;
        bool isLock;
        bool isBlank;

        string charName;
        int level;

        public bool IsLock
        {
            get { return isLock; }
            set
            {
                isLock = value;
                CharTF.gameObject.SetActive(!isLock);
                goSimpleInfo.SetActive(!isLock);

                // When goLockIcon is assigned, the child Lock/Loc_02 must exist with a
                // MeshRenderer, or the lookup fails.
                if(goLockIcon != null)
                {
                    goLockIcon.SetActive(isLock);
                    if(isLock == true)
                    {
                        // Reading .material gives this renderer its own material instance, so the
                        // tint change affects only this slot. Locked and unlocked states get
                        // different tint colours.
                        Material material = this.transform.FindChild("Lock/Loc_02").GetComponent<MeshRenderer>().material;
                        material.SetColor("_TintColor", new Color(1.0f,0.45f,0.0f,0.11f));
                    }
                    else
                    {
                        Material material = this.transform.FindChild("Lock/Loc_02").GetComponent<MeshRenderer>().material;
                        material.SetColor("_TintColor", new Color(0.36f, 1f, 0.0f, 0.11f));
                    }
                    
                }
                    
            }
        }

        public bool IsBlank
        {
            get { return isBlank; }
            set
            {
                isBlank = value;
                CharTF.gameObject.SetActive(!isBlank);
                goSimpleInfo.SetActive(!isBlank);

                if(goLockEffect != null)
                    goLockEffect.SetActive(isBlank);
            }
        }

        public string CharName
        {
            get { return charName; }
            private set
            {
                // Setting an equal value returns early and leaves the label untouched. For
                // example, level starts at 0, so SetData(name, 0) on a fresh slot never writes
                // "Lv.0".
                if (charName == value)
                    return;

                charName = value;
                labelName.text = charName;
            }
        }

        public int Level
        {
            get { return level; }
            private set
            {
                if (level == value)
                    return;

                level = value;
                labelLevel.text = "Lv." + level;
            }
        }

        public void SetData(string charName, int level)
        {
            CharName = charName;
            Level = level;

            // Runs last, so filling a slot always shows its character transform and summary info.
            IsBlank = false;            
        }

    }
}
