/*
 * Holds one story book page copied out of a table row. Its title, subtitle and contents are text
 * ids that the properties turn into text through LanguageUtil.ToLanguageText.
 */
using static Constants.Resource;
using Script.Data.DNData;

namespace Script.Data.StoryBook
{
    public class StoryBookData
    {
        private int titleId;
        private int subTitleId;
        private int contentsId;
        private byte openType;
        private int openComp;

        public int BookNo;
        public byte Chapter;

        public byte Page;
        

        public StoryBookData(StoryBookDataHelper data)
        {
            BookNo = data.book_no;
            Chapter = data.chapt;
            Page = data.page;
            titleId = data.title_id;
            subTitleId = data.sub_title_id;
            contentsId = data.contents_id;
            openType = data.open_type;
            openComp = data.open_comp;
        }

        /// <summary>
        /// Copies every field from another instance, the private ones included.
        /// </summary>
        public StoryBookData(StoryBookData data)
        {
            BookNo = data.BookNo;
            Chapter = data.Chapter;
            Page = data.Page;
            titleId = data.titleId;
            subTitleId = data.subTitleId;
            contentsId = data.contentsId;
            openType = data.openType;
            openComp = data.openComp;
        }

        /// <summary>
        /// Looked up again on each read, so the text follows whatever LanguageUtil returns at that
        /// moment.
        /// </summary>
        public string TitleName => LanguageUtil.ToLanguageText(titleId);

        public string SubTitleName => LanguageUtil.ToLanguageText(subTitleId);

        public string Contents => LanguageUtil.ToLanguageText(contentsId);
    }
}
