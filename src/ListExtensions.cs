using System.Collections.Generic;
using UnityEngine;

namespace ListExtensions
{
	public static class ListShuffle
	{
		/// <summary>
		/// Shuffles the list in place: each position swaps with a random one at or before it.
		/// </summary>
		public static void Shuffle<T>(this IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				var j = Random.Range(0, i + 1);
				var item = list[i];
				list[i] = list[j];
				list[j] = item;
			}
		}
	}
}
