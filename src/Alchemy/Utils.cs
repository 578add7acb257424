using UnityEngine;

namespace Alchemy
{
	public static class Utils
	{
		/// <summary>
		/// obj is the scene's object of type T, or null when there is none.
		/// </summary>
		public static void SetObject<T>(out T obj) where T : Object
		{
			obj = Object.FindObjectOfType<T>();
		}

		/// <summary>
		/// component is the T on t; a missing one is logged as an error when report is true.
		/// Returns whether there was one.
		/// </summary>
		public static bool SetComponent<T>(out T component, Transform t, bool report = true) where T : Component
		{
			component = t.GetComponent<T>();
			if (!component && report)
				Debug.LogError(typeof(T).Name + " not found on " + t.name);
			return component;
		}

		/// <summary>
		/// Up to count distinct items in random order; a count past the length gives them all,
		/// shuffled.
		/// </summary>
		public static T[] PickRandom<T>(T[] items, int count)
		{
			T[] picked = (T[])items.Clone();
			count = Mathf.Min(count, picked.Length);
			for (int i = 0; i < count; i++)
			{
				int j = Random.Range(i, picked.Length);
				T swap = picked[i];
				picked[i] = picked[j];
				picked[j] = swap;
			}
			System.Array.Resize(ref picked, count);
			return picked;
		}
	}
}
