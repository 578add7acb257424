using UnityEngine;

namespace Alchemy
{
	/// <summary>
	/// Instance is the scene's object of type T, found on first use and found again once the one
	/// found before has been destroyed.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get
			{
				if (!instance)
					instance = FindObjectOfType<T>();
				return instance;
			}
		}

		public Singleton()
		{
		}
	}
}
