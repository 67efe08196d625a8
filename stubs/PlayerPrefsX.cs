// PlayerPrefsX replacement: bools, int arrays and Vector3s kept in PlayerPrefs, written from the
// game's calls. A missing key reads false, an empty array, zero.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool GetBool(string key) => PlayerPrefs.GetInt(key) == 1;
	public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);

	public static int[] GetIntArray(string key) => Numbers(key).Select(n => (int)n).ToArray();
	public static void SetIntArray(string key, int[] values) => PlayerPrefs.SetString(key, string.Join(",", values));

	public static Vector3 GetVector3(string key)
	{
		float[] v = Numbers(key);
		return v.Length == 3 ? new Vector3(v[0], v[1], v[2]) : new Vector3(0, 0, 0);
	}

	public static void SetVector3(string key, Vector3 value) => PlayerPrefs.SetString(key, FormattableString.Invariant($"{value.x},{value.y},{value.z}"));

	static float[] Numbers(string key) =>
		PlayerPrefs.GetString(key).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
}
