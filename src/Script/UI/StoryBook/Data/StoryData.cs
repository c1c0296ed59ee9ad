/*
 * Story book tabs: subtitle tabs Tab01 to Tab08 hold 0 to 7, one below their names, while title
 * tabs Tab00 to Tab08 match their names.
 */
namespace Script.UI.StoryBook.Data
{
    public enum E_SubTitleTab
    {
        Tab01 = 0,
        Tab02,
        Tab03,
        Tab04,
        Tab05,
        Tab06,
        Tab07,
        Tab08,
    }

    public enum E_TitleTab
    {
        Tab00 = 0,
        Tab01,
        Tab02,
        Tab03,
        Tab04,
        Tab05,
        Tab06,
        Tab07,
        Tab08,
    }
}
