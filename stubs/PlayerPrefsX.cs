// Stand-ins for two outside scripts that no registry serves, written from their callers.
using System;
using System.Linq;
using UnityEngine;

// Int arrays kept in PlayerPrefs as comma-separated text; a missing key gives an empty array.
public static class PlayerPrefsX
{
	public static bool SetIntArray(string key, int[] intArray)
	{
		PlayerPrefs.SetString(key, string.Join(",", intArray));
		return true;
	}

	public static int[] GetIntArray(string key)
	{
		string s = PlayerPrefs.GetString(key);
		return s.Length == 0 ? new int[0] : s.Split(',').Select(int.Parse).ToArray();
	}
}

// A plain input field.
public class WebGLNativeInputField : MonoBehaviour
{
	public string text = "";
}
