/*
 * Shows one simplified quest drop in a list: its description, its item icon texture and a grade
 * sprite. SetData stores the data and redraws at once through onLocalize, which does nothing until
 * data is set. Find binds the serialized label, sprite and texture fields by type.
 */
using Script.Data.Enum;
using Script.Data.Quest;
using UnityEngine;

namespace Script.UI.WorldMap.Data
{
    public class StageItemBar : BaseLocalizeLabel, IWrapContent<QuestDropSimpleData>
    {
        [SerializeField]
        private UILabel             labelDescription;
        [SerializeField]
        private UISprite            iconGrade;
        [SerializeField]
        private UITexture           iconItem;


        private GameObject          myGameObject;
        private QuestDropSimpleData dropSimpleData;

        protected override void Awake()
        {
            base.Awake();

            this.myGameObject = this.gameObject;
        }

        public void SetActive( bool isActive )
        {
            this.myGameObject.SetActive( isActive );
        }

        protected override void onLocalize()
        {
            if (this.dropSimpleData != null)
            {
                labelDescription.text = this.dropSimpleData.Description;

                // The icon texture is loaded from the ItemIcon folder, using the data's Icon value
                // as the file name.
                string path = "Public/Texture/ItemIcon/" + this.dropSimpleData.Icon;

                UICustomUtils.SetTexture(iconItem, path, true);
                iconGrade.spriteName = ItemGradeUtil.GetSpriteGrade((int)this.dropSimpleData.ItemGrade);
            }
        }

        public override void Find()
        {
            FindComponentUtil.FindField<UILabel>(this);
            FindComponentUtil.FindField<UISprite>(this);
            FindComponentUtil.FindField<UITexture>(this);
        }

        public void SetData( QuestDropSimpleData data )
        {
            this.dropSimpleData = data;
            this.onLocalize();
        }
    }
}
