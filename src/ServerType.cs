/// <summary>
/// Enum-like class that pairs each GameServerType key with a server address value plus a download
/// host and port, which defaults to "80". Instances are declared as static fields, and GetValues
/// and GetByKey pass straight through to the base class's list and key lookup.
/// </summary>
public class ServerType : EnhancedEnum.EnumBaseType<ServerType, GameServerType, string>
{
	public readonly string DownServerIP;
	public readonly string DownloadPort;

	public ServerType( GameServerType key, string value, string downServerIP, string downloadPort = "80" )
		: base( key, value )
	{
		DownServerIP = downServerIP;
		DownloadPort = downloadPort;
	}

	public static readonly ServerType BrisaVioReal = new ServerType( GameServerType.BrisaVioReal, "lb.gameserver.example",
																	 "cdn.gameserver.example", "80" );
	
	public static System.Collections.ObjectModel.ReadOnlyCollection<ServerType> GetValues()
	{
		return EnhancedEnum.EnumBaseType<ServerType, GameServerType, string>.GetBaseValues();
	}

	public static ServerType GetByKey( GameServerType key )
	{
		return EnhancedEnum.EnumBaseType<ServerType, GameServerType, string>.GetBaseByKey( key );
	}
}
