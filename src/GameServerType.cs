/// <summary>
/// Eight server targets numbered 0 to 7 in declared order, LocalServer first.
/// </summary>
public enum GameServerType
{
	LocalServer,
	DevServer,
	TestServer,
	MultiTestServer,
	MultiTestServer2,
	MultiTestServer3,
	BrisaVioTest,
	BrisaVioReal
}
