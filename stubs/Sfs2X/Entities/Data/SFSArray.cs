// Replacement for the SmartFox client's SFSArray: an indexed list of typed values with typed
// Add/Get, a readable dump and a binary form (ToBinary / NewFromBinaryData). A typed Get of an
// element of another type throws; an index out of range throws.
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
	public class SFSArray : ISFSArray
	{
		private readonly List<SFSDataWrapper> data = new List<SFSDataWrapper>();

		public SFSArray()
		{
		}

		public static SFSArray NewInstance()
		{
			return new SFSArray();
		}

		public static ISFSArray NewFromBinaryData(ByteArray ba)
		{
			return SFSDataCodec.ReadArray(ba);
		}

		public int Count
		{
			get { return data.Count; }
		}

		public int Size()
		{
			return data.Count;
		}

		public bool Contains(object obj)
		{
			foreach (SFSDataWrapper w in data)
			{
				if (Equals(w.Data, obj))
				{
					return true;
				}
			}
			return false;
		}

		public object GetElementAt(int index)
		{
			return data[index].Data;
		}

		public SFSDataWrapper GetWrappedElementAt(int index)
		{
			return data[index];
		}

		public object RemoveElementAt(int index)
		{
			object removed = data[index].Data;
			data.RemoveAt(index);
			return removed;
		}

		public bool IsNull(int index)
		{
			return index < 0 || index >= data.Count || data[index].Data == null;
		}

		public ByteArray ToBinary()
		{
			ByteArray ba = new ByteArray();
			SFSDataCodec.WriteArray(ba, this);
			ba.Position = 0;
			return ba;
		}

		public string GetDump(bool format)
		{
			return SFSDataCodec.Dump(this, format);
		}

		public string GetDump()
		{
			return GetDump(true);
		}

		public IEnumerator GetEnumerator()
		{
			foreach (SFSDataWrapper w in data)
			{
				yield return w.Data;
			}
		}

		private void add(SFSDataType type, object val)
		{
			data.Add(new SFSDataWrapper(val == null ? SFSDataType.NULL : type, val));
		}

		public void AddNull() { add(SFSDataType.NULL, null); }
		public void AddBool(bool val) { add(SFSDataType.BOOL, val); }
		public void AddByte(byte val) { add(SFSDataType.BYTE, val); }
		public void AddShort(short val) { add(SFSDataType.SHORT, val); }
		public void AddInt(int val) { add(SFSDataType.INT, val); }
		public void AddLong(long val) { add(SFSDataType.LONG, val); }
		public void AddFloat(float val) { add(SFSDataType.FLOAT, val); }
		public void AddDouble(double val) { add(SFSDataType.DOUBLE, val); }
		public void AddUtfString(string val) { add(SFSDataType.UTF_STRING, val); }
		public void AddText(string val) { add(SFSDataType.TEXT, val); }
		public void AddBoolArray(bool[] val) { add(SFSDataType.BOOL_ARRAY, val); }
		public void AddByteArray(ByteArray val) { add(SFSDataType.BYTE_ARRAY, val); }
		public void AddShortArray(short[] val) { add(SFSDataType.SHORT_ARRAY, val); }
		public void AddIntArray(int[] val) { add(SFSDataType.INT_ARRAY, val); }
		public void AddLongArray(long[] val) { add(SFSDataType.LONG_ARRAY, val); }
		public void AddFloatArray(float[] val) { add(SFSDataType.FLOAT_ARRAY, val); }
		public void AddDoubleArray(double[] val) { add(SFSDataType.DOUBLE_ARRAY, val); }
		public void AddUtfStringArray(string[] val) { add(SFSDataType.UTF_STRING_ARRAY, val); }
		public void AddSFSArray(ISFSArray val) { add(SFSDataType.SFS_ARRAY, val); }
		public void AddSFSObject(ISFSObject val) { add(SFSDataType.SFS_OBJECT, val); }

		public void Add(SFSDataWrapper val)
		{
			SFSDataCodec.CheckWrapper(val);
			data.Add(val);
		}

		private T getValue<T>(int index, SFSDataType type) where T : struct
		{
			SFSDataWrapper w = data[index];
			if (w.Type != (int)type || w.Data == null)
			{
				throw new InvalidCastException("SFSArray element " + index + " holds " + (SFSDataType)w.Type + ", not " + type);
			}
			return (T)w.Data;
		}

		private T getRef<T>(int index, SFSDataType type) where T : class
		{
			SFSDataWrapper w = data[index];
			if (w.Data == null)
			{
				return null;
			}
			if (w.Type != (int)type)
			{
				throw new InvalidCastException("SFSArray element " + index + " holds " + (SFSDataType)w.Type + ", not " + type);
			}
			return (T)w.Data;
		}

		public bool GetBool(int index) { return getValue<bool>(index, SFSDataType.BOOL); }
		public byte GetByte(int index) { return getValue<byte>(index, SFSDataType.BYTE); }
		public short GetShort(int index) { return getValue<short>(index, SFSDataType.SHORT); }
		public int GetInt(int index) { return getValue<int>(index, SFSDataType.INT); }
		public long GetLong(int index) { return getValue<long>(index, SFSDataType.LONG); }
		public float GetFloat(int index) { return getValue<float>(index, SFSDataType.FLOAT); }
		public double GetDouble(int index) { return getValue<double>(index, SFSDataType.DOUBLE); }
		public string GetUtfString(int index) { return getRef<string>(index, SFSDataType.UTF_STRING); }
		public string GetText(int index) { return getRef<string>(index, SFSDataType.TEXT); }
		public bool[] GetBoolArray(int index) { return getRef<bool[]>(index, SFSDataType.BOOL_ARRAY); }
		public ByteArray GetByteArray(int index) { return getRef<ByteArray>(index, SFSDataType.BYTE_ARRAY); }
		public short[] GetShortArray(int index) { return getRef<short[]>(index, SFSDataType.SHORT_ARRAY); }
		public int[] GetIntArray(int index) { return getRef<int[]>(index, SFSDataType.INT_ARRAY); }
		public long[] GetLongArray(int index) { return getRef<long[]>(index, SFSDataType.LONG_ARRAY); }
		public float[] GetFloatArray(int index) { return getRef<float[]>(index, SFSDataType.FLOAT_ARRAY); }
		public double[] GetDoubleArray(int index) { return getRef<double[]>(index, SFSDataType.DOUBLE_ARRAY); }
		public string[] GetUtfStringArray(int index) { return getRef<string[]>(index, SFSDataType.UTF_STRING_ARRAY); }
		public ISFSArray GetSFSArray(int index) { return getRef<ISFSArray>(index, SFSDataType.SFS_ARRAY); }
		public ISFSObject GetSFSObject(int index) { return getRef<ISFSObject>(index, SFSDataType.SFS_OBJECT); }

		public override string ToString()
		{
			return GetDump(false);
		}
	}
}
