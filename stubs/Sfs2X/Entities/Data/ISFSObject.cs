// Replacement for the SmartFox client's ISFSObject: a string-keyed container of typed values.
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// Unlike SmartFox's ISFSObject, this interface declares no Put methods.
	/// </summary>
	public interface ISFSObject
	{
		bool ContainsKey(string key);
		string[] GetKeys();
		ByteArray ToBinary();
		string GetDump(bool format);
		SFSDataWrapper GetData(string key);

		bool GetBool(string key);
		byte GetByte(string key);
		short GetShort(string key);
		int GetInt(string key);
		long GetLong(string key);
		float GetFloat(string key);
		string GetUtfString(string key);
		ByteArray GetByteArray(string key);
		short[] GetShortArray(string key);
		int[] GetIntArray(string key);
		long[] GetLongArray(string key);
		float[] GetFloatArray(string key);
		ISFSArray GetSFSArray(string key);
		ISFSObject GetSFSObject(string key);
	}
}
