using UnityEngine;

namespace CrossPromoSDK
{

	public static class Utility
	{

		/// <summary>
		/// Makes a copy of the prefab under the parent and returns it.
		/// </summary>
		public static GameObject CreateChildUI (GameObject prefab, Transform parent)
		{
			GameObject child = Object.Instantiate (prefab, parent);
			child.name = prefab.name;
			return child;
		}

		public static void Log (string className, string methodName, string message)
		{
			Debug.Log (className + "." + methodName + ": " + message);
		}
	}

}
