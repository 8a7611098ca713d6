/*
 * Names the ad providers and tests whether one appears in a list; an empty list gives false.
 */
using System;


public static class AdvertisingProviderType
{
	public enum Enum
	{
		AdMob,
		AdColony,
		AppLovin,
		TapJoy,
		AdDUMMY
	}

	public static bool IsPresented(Enum type, params Enum[] array)
	{
		foreach (Enum item in array)
		{
			if (item == type) return true;
		}

		return false;
	}
}
