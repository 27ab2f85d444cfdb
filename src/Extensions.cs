using UnityEngine;
using System.Collections.Generic;

public static class Extensions
{
	/// <summary>
	/// Shuffles the list in place (Fisher-Yates), every order equally likely; empty and one-item
	/// lists stay as they are.
	/// </summary>
	public static void Shuffle<T>(this IList<T> list)
	{
		for(int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}
}
