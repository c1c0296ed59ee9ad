// Plain stand-in for the game's bridge to the phone's native storage and clipboard. On this host
// the free space is that of the drive holding the data folder, and the clipboard text is kept
// in memory, since there is no device clipboard to write to.
using System;
using System.IO;
using UnityEngine;

public class EVVAVEXManager : Singleton<EVVAVEXManager>
{
	public const long MB = 1024L * 1024L;
	public const long GB = 1024L * MB;

	private string clipboardText = string.Empty;

	/// <summary>
	/// Bytes as a short text in the largest fitting unit, for example 1610612736 as "1.50 GB".
	/// </summary>
	public static string memoryFormatter(long bytes)
	{
		if (bytes >= GB)
			return (bytes / (double)GB).ToString("0.00") + " GB";
		if (bytes >= MB)
			return (bytes / (double)MB).ToString("0.00") + " MB";
		if (bytes >= 1024L)
			return (bytes / 1024.0).ToString("0.00") + " KB";
		return bytes + " B";
	}

	/// <summary>
	/// Free bytes on the drive of the persistent data folder; 0 when the drive cannot be read.
	/// </summary>
	public long FreeDiskSpaceInBytes()
	{
		try
		{
			string path = Path.GetFullPath(Application.persistentDataPath);
			return new DriveInfo(Path.GetPathRoot(path)).AvailableFreeSpace;
		}
		catch (Exception e)
		{
			Constants.LogError("FreeDiskSpaceInBytes: ", e.Message);
			return 0L;
		}
	}

	public void CopyToClipboard(string text)
	{
		clipboardText = text ?? string.Empty;
		Constants.Log("Clipboard: ", clipboardText);
	}
}
