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

		public int Count
		{
			get { return data.Count; }
		}

		public int Size()
		{
			return data.Count;
		}

		public SFSDataWrapper GetWrappedElementAt(int index)
		{
			return data[index];
		}

		public string GetDump(bool format)
		{
			return SFSDataCodec.Dump(this, format);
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
		public void AddSFSObject(ISFSObject val) { add(SFSDataType.SFS_OBJECT, val); }

		public void Add(SFSDataWrapper val)
		{
			SFSDataCodec.CheckWrapper(val);
			data.Add(val);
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
		public ISFSObject GetSFSObject(int index) { return getRef<ISFSObject>(index, SFSDataType.SFS_OBJECT); }

		public override string ToString()
		{
			return GetDump(false);
		}
	}
}
