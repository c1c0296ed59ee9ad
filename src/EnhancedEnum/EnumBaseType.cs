using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace EnhancedEnum
{
	/// <summary>
	/// Base of the class-based enumerations: each instance made by a subclass registers itself under
	/// its key, in the order it was made, and the subclass looks its entries up by key.
	/// </summary>
	public abstract class EnumBaseType<T, TKey, TValue> where T : EnumBaseType<T, TKey, TValue>
	{
		/// <summary>Every entry of T, in the order they were made.</summary>
		protected static readonly List<T> enumValues = new List<T>();
		static readonly Dictionary<TKey, T> byKey = new Dictionary<TKey, T>();

		public readonly TKey Key;
		public readonly TValue Value;

		protected EnumBaseType(TKey key, TValue value)
		{
			Key = key;
			Value = value;
			enumValues.Add((T)this);
			// The first entry made under a key is the one found by that key.
			byKey.TryAdd(key, (T)this);
		}

		/// <summary>The static fields of T make its entries, so they are made before the first lookup.</summary>
		static void ensureEntries()
		{
			RuntimeHelpers.RunClassConstructor(typeof(T).TypeHandle);
		}

		protected static ReadOnlyCollection<T> GetBaseValues()
		{
			ensureEntries();
			return enumValues.AsReadOnly();
		}

		/// <summary>The entry made under the key, or null when there is none.</summary>
		protected static T GetBaseByKey(TKey key)
		{
			ensureEntries();
			T entry;
			return key != null && byKey.TryGetValue(key, out entry) ? entry : null;
		}

		public override string ToString()
		{
			return Value == null ? Key.ToString() : Value.ToString();
		}
	}

	/// <summary>An enumeration keyed by an int, with a text value.</summary>
	public abstract class EnumBaseType<T> : EnumBaseType<T, int, string> where T : EnumBaseType<T>
	{
		protected EnumBaseType(int key, string value) : base(key, value)
		{
		}
	}
}
