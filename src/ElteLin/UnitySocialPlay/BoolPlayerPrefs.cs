/*
 * Stores bools in PlayerPrefs as the ints 0 and 1; Get treats only 1 as true.
 */
using UnityEngine;

namespace ElteLin.UnitySocialPlay
{
	internal static class BoolPlayerPrefs
	{
		internal static void Set(string key, bool newValue)
		{
			PlayerPrefs.SetInt(key, (!newValue) ? 0 : 1);
		}

		internal static bool Get(string key, bool defaultValue = true)
		{
			return PlayerPrefs.GetInt(key, (!defaultValue) ? 0 : 1) == 1;
		}
	}
}
