// Replacement for the reactive-extensions library's Tuple classes (namespace UniRx): immutable
// pairs, triples and quadruples with value equality, beside the game's own UniRx interfaces.
using System;
using System.Collections.Generic;

namespace UniRx
{
	public static class Tuple
	{
		public static Tuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2) { return new Tuple<T1, T2>(item1, item2); }
		public static Tuple<T1, T2, T3> Create<T1, T2, T3>(T1 item1, T2 item2, T3 item3) { return new Tuple<T1, T2, T3>(item1, item2, item3); }
		public static Tuple<T1, T2, T3, T4> Create<T1, T2, T3, T4>(T1 item1, T2 item2, T3 item3, T4 item4) { return new Tuple<T1, T2, T3, T4>(item1, item2, item3, item4); }

		internal static int Combine(params int[] hashes)
		{
			int h = 17;
			foreach (int x in hashes) h = h * 31 + x;
			return h;
		}
		internal static int Hash<T>(T item) { return EqualityComparer<T>.Default.GetHashCode(item); }
		internal static bool Same<T>(T a, T b) { return EqualityComparer<T>.Default.Equals(a, b); }
	}

	/// <summary>
	/// A class here, so a tuple can be null and is compared by Equals, not by copy. UniRx declares
	/// its tuples as structs.
	/// </summary>
	[Serializable]
	public class Tuple<T1, T2> : IEquatable<Tuple<T1, T2>>
	{
		public T1 Item1 { get; }
		public T2 Item2 { get; }

		public Tuple(T1 item1, T2 item2) { Item1 = item1; Item2 = item2; }

		public bool Equals(Tuple<T1, T2> other)
		{
			return other != null && Tuple.Same(Item1, other.Item1) && Tuple.Same(Item2, other.Item2);
		}
		public override bool Equals(object obj) { return Equals(obj as Tuple<T1, T2>); }
		public override int GetHashCode() { return Tuple.Combine(Tuple.Hash(Item1), Tuple.Hash(Item2)); }
		public override string ToString() { return "(" + Item1 + ", " + Item2 + ")"; }
	}

	[Serializable]
	public class Tuple<T1, T2, T3> : IEquatable<Tuple<T1, T2, T3>>
	{
		public T1 Item1 { get; }
		public T2 Item2 { get; }
		public T3 Item3 { get; }

		public Tuple(T1 item1, T2 item2, T3 item3) { Item1 = item1; Item2 = item2; Item3 = item3; }

		public bool Equals(Tuple<T1, T2, T3> other)
		{
			return other != null && Tuple.Same(Item1, other.Item1) && Tuple.Same(Item2, other.Item2) && Tuple.Same(Item3, other.Item3);
		}
		public override bool Equals(object obj) { return Equals(obj as Tuple<T1, T2, T3>); }
		public override int GetHashCode() { return Tuple.Combine(Tuple.Hash(Item1), Tuple.Hash(Item2), Tuple.Hash(Item3)); }
		public override string ToString() { return "(" + Item1 + ", " + Item2 + ", " + Item3 + ")"; }
	}

	[Serializable]
	public class Tuple<T1, T2, T3, T4> : IEquatable<Tuple<T1, T2, T3, T4>>
	{
		public T1 Item1 { get; }
		public T2 Item2 { get; }
		public T3 Item3 { get; }
		public T4 Item4 { get; }

		public Tuple(T1 item1, T2 item2, T3 item3, T4 item4) { Item1 = item1; Item2 = item2; Item3 = item3; Item4 = item4; }

		public bool Equals(Tuple<T1, T2, T3, T4> other)
		{
			return other != null && Tuple.Same(Item1, other.Item1) && Tuple.Same(Item2, other.Item2)
				&& Tuple.Same(Item3, other.Item3) && Tuple.Same(Item4, other.Item4);
		}
		public override bool Equals(object obj) { return Equals(obj as Tuple<T1, T2, T3, T4>); }
		public override int GetHashCode() { return Tuple.Combine(Tuple.Hash(Item1), Tuple.Hash(Item2), Tuple.Hash(Item3), Tuple.Hash(Item4)); }
		public override string ToString() { return "(" + Item1 + ", " + Item2 + ", " + Item3 + ", " + Item4 + ")"; }
	}
}
