/*
 * Small sequence helpers: an empty sequence, a deferred per-item action, and eager loops with or
 * without an index.
 */
using System;
using System.Collections.Generic;

namespace ZenvoRix.Promises
{
	public static class EnumerableExt
	{

		public static IEnumerable<T> Empty<T>()
		{
			return new T[0];
		}

		public static IEnumerable<T> LazyEach<T>(this IEnumerable<T> source, Action<T> fn)
		{
			// Deferred: fn runs only as items are enumerated, and again on every enumeration.
			foreach (var item in source)
			{
				fn(item);
				yield return item;
			}
		}

		public static void Each<T>(this IEnumerable<T> source, Action<T> fn)
		{
			foreach (var item in source)
			{
				fn(item);
			}
		}

		public static void Each<T>(this IEnumerable<T> source, Action<T, int> fn)
		{
			int index = 0;
			// The index starts at 0.
			foreach (var item in source)
			{
				fn(item, index);
				index++;
			}
		}
	}
}
