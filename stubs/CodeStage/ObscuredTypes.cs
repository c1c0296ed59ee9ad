// Replacement for the anti-cheat kit's obscured types: only the ones the game uses, each behaving
// as its plain type (no in-memory scrambling).
using System;
using System.Globalization;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IComparable<int>, IComparable, IFormattable
	{
		readonly int value;

		ObscuredInt(int value) { this.value = value; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.value; }

		public bool Equals(ObscuredInt other) { return value == other.value; }
		public override bool Equals(object obj)
		{
			if (obj is ObscuredInt o) return value == o.value;
			if (obj is int i) return value == i;
			return false;
		}
		public override int GetHashCode() { return value.GetHashCode(); }
		public int CompareTo(ObscuredInt other) { return value.CompareTo(other.value); }
		public int CompareTo(int other) { return value.CompareTo(other); }
		public int CompareTo(object obj)
		{
			if (obj == null) return 1;
			if (obj is ObscuredInt o) return value.CompareTo(o.value);
			if (obj is int i) return value.CompareTo(i);
			throw new ArgumentException("Argument must be an int or an ObscuredInt");
		}
		public override string ToString() { return value.ToString(); }
		public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		readonly bool value;

		ObscuredBool(bool value) { this.value = value; }

		/// <summary>
		/// Only bool to ObscuredBool converts here. The kit's ObscuredBool also converts back to
		/// bool implicitly.
		/// </summary>
		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }

		public bool Equals(ObscuredBool other) { return value == other.value; }
		public override bool Equals(object obj)
		{
			if (obj is ObscuredBool o) return value == o.value;
			if (obj is bool b) return value == b;
			return false;
		}
		public override int GetHashCode() { return value.GetHashCode(); }
		public override string ToString() { return value.ToString(CultureInfo.InvariantCulture); }
	}
}
