// Replacement for the SmartFox client's SFSObject: string keys in insertion order, each holding a
// typed value; typed Put/Get, a readable dump and a binary form (ToBinary / NewFromBinaryData).
// A typed Get of a missing key gives null for strings, arrays and nested containers and throws
// for numbers and bools; a Get of another type than the one put throws. A null put is kept as
// a NULL value.
using System;
using System.Collections.Generic;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
	public class SFSObject : ISFSObject
	{
		private readonly OrderedDictionary<string, SFSDataWrapper> data = new OrderedDictionary<string, SFSDataWrapper>();

		public SFSObject()
		{
		}

		public static SFSObject NewInstance()
		{
			return new SFSObject();
		}

		/// <summary>
		/// This reads only the stub codec's layout of int counts and lengths, so bytes from
		/// SmartFox's own ToBinary, which uses short ones, do not parse the same way.
		/// </summary>
		public static ISFSObject NewFromBinaryData(ByteArray ba)
		{
			return SFSDataCodec.ReadObject(ba);
		}

		public bool ContainsKey(string key)
		{
			return data.ContainsKey(key);
		}

		public string[] GetKeys()
		{
			string[] keys = new string[data.Count];
			data.Keys.CopyTo(keys, 0);
			return keys;
		}

		public ByteArray ToBinary()
		{
			ByteArray ba = new ByteArray();
			SFSDataCodec.WriteObject(ba, this);
			ba.Position = 0;
			return ba;
		}

		public string GetDump(bool format)
		{
			return SFSDataCodec.Dump(this, format);
		}

		public SFSDataWrapper GetData(string key)
		{
			SFSDataWrapper w;
			return data.TryGetValue(key, out w) ? w : null;
		}

		private T getValue<T>(string key, SFSDataType type) where T : struct
		{
			SFSDataWrapper w;
			if (!data.TryGetValue(key, out w))
			{
				throw new KeyNotFoundException("SFSObject has no key '" + key + "' (wanted " + type + ")");
			}
			if (w.Type != (int)type || w.Data == null)
			{
				throw new InvalidCastException("SFSObject key '" + key + "' holds " + (SFSDataType)w.Type + ", not " + type);
			}
			return (T)w.Data;
		}

		private T getRef<T>(string key, SFSDataType type) where T : class
		{
			SFSDataWrapper w;
			if (!data.TryGetValue(key, out w) || w.Data == null)
			{
				return null;
			}
			if (w.Type != (int)type)
			{
				throw new InvalidCastException("SFSObject key '" + key + "' holds " + (SFSDataType)w.Type + ", not " + type);
			}
			return (T)w.Data;
		}

		public bool GetBool(string key) { return getValue<bool>(key, SFSDataType.BOOL); }
		public byte GetByte(string key) { return getValue<byte>(key, SFSDataType.BYTE); }
		public short GetShort(string key) { return getValue<short>(key, SFSDataType.SHORT); }
		public int GetInt(string key) { return getValue<int>(key, SFSDataType.INT); }
		public long GetLong(string key) { return getValue<long>(key, SFSDataType.LONG); }
		public float GetFloat(string key) { return getValue<float>(key, SFSDataType.FLOAT); }
		public string GetUtfString(string key) { return getRef<string>(key, SFSDataType.UTF_STRING); }
		public ByteArray GetByteArray(string key) { return getRef<ByteArray>(key, SFSDataType.BYTE_ARRAY); }
		public short[] GetShortArray(string key) { return getRef<short[]>(key, SFSDataType.SHORT_ARRAY); }
		public int[] GetIntArray(string key) { return getRef<int[]>(key, SFSDataType.INT_ARRAY); }
		public long[] GetLongArray(string key) { return getRef<long[]>(key, SFSDataType.LONG_ARRAY); }
		public float[] GetFloatArray(string key) { return getRef<float[]>(key, SFSDataType.FLOAT_ARRAY); }
		public ISFSArray GetSFSArray(string key) { return getRef<ISFSArray>(key, SFSDataType.SFS_ARRAY); }
		public ISFSObject GetSFSObject(string key) { return getRef<ISFSObject>(key, SFSDataType.SFS_OBJECT); }

		private void put(string key, SFSDataType type, object val)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key", "SFSObject keys cannot be null");
			}
			data[key] = new SFSDataWrapper(val == null ? SFSDataType.NULL : type, val);
		}
		public void PutBool(string key, bool val) { put(key, SFSDataType.BOOL, val); }
		public void PutByte(string key, byte val) { put(key, SFSDataType.BYTE, val); }
		public void PutShort(string key, short val) { put(key, SFSDataType.SHORT, val); }
		public void PutInt(string key, int val) { put(key, SFSDataType.INT, val); }
		public void PutLong(string key, long val) { put(key, SFSDataType.LONG, val); }
		public void PutFloat(string key, float val) { put(key, SFSDataType.FLOAT, val); }
		public void PutUtfString(string key, string val) { put(key, SFSDataType.UTF_STRING, val); }
		public void PutByteArray(string key, ByteArray val) { put(key, SFSDataType.BYTE_ARRAY, val); }
		public void PutShortArray(string key, short[] val) { put(key, SFSDataType.SHORT_ARRAY, val); }
		public void PutIntArray(string key, int[] val) { put(key, SFSDataType.INT_ARRAY, val); }
		public void PutLongArray(string key, long[] val) { put(key, SFSDataType.LONG_ARRAY, val); }
		public void PutSFSArray(string key, ISFSArray val) { put(key, SFSDataType.SFS_ARRAY, val); }
		public void PutSFSObject(string key, ISFSObject val) { put(key, SFSDataType.SFS_OBJECT, val); }

		public void Put(string key, SFSDataWrapper val)
		{
			SFSDataCodec.CheckWrapper(val);
			put(key, (SFSDataType)val.Type, val.Data);
		}

		public override string ToString()
		{
			return GetDump(false);
		}
	}
}
