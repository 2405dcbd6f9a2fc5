using UnityEngine;

namespace ElteLin.UnitySocialPlay
{
	internal static class BoolPlayerPrefs
	{
		internal static void Set(string key, bool newValue)
		{
			int newValue2 = (!newValue) ? 0 : 1;
			PlayerPrefs.SetInt(key, newValue2);
		}

		internal static bool Get(string key, bool defaultValue = true)
		{
			int defaultValue2 = (!defaultValue) ? 0 : 1;
			return PlayerPrefs.GetInt(key, defaultValue2) == 1;
		}
	}
}
