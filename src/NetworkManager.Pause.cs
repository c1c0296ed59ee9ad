/// <summary>
/// The application's pauses: back from the background, a battle waits paused for Continue
/// (BattlePauseWindow calls ReConnect(true)), anywhere else the connection is checked at once.
/// </summary>
public partial class NetworkManager
{
	private readonly NetworkManagerHelper helper = new NetworkManagerHelper();

	void OnApplicationPause(bool pause)
	{
		if (!pause && loginState == E_ServerState.TownEnter)
		{
			helper.GamePause();
		}
	}

	partial void resumeGame()
	{
		helper.GameResume();
	}
}
