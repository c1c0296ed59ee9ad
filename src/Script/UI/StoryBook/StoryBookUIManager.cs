/*
 * Sets up the story book screen: it fetches the book window and the content window, and routes tab
 * changes in the book window to the content window's title tab handler. Both windows are then
 * shown.
 */
using Script.UI.Base;
using Script.UI.StageResult;
using Script.UI.StoryBook.Data;

namespace Script.UI.StoryBook
{
	public class StoryBookUIManager : UIManagerSingleton<StoryBookUIManager>
	{
		StoryBookWindow storyBookWindow;
		StoryBookContentWindow storyBookContentWindow;

		protected override void init()
		{
			storyBookWindow = this.GetWindow<StoryBookWindow>();

			storyBookContentWindow = this.GetWindow<StoryBookContentWindow>();

			storyBookWindow.onChangeTab = storyBookContentWindow.onChangeTitleTab;


			storyBookWindow.ShowWindow(true);
			storyBookContentWindow.ShowWindow(true);
		}

		protected override void destroy()
		{
		}

		protected override void __setVisible(bool visible)
		{
		}
	}
}
