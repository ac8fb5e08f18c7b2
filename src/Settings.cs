/*
 * segmentCount returns 4 for the High quality preset and 2 for any other.
 */
using UnityEngine;

public static class Settings
{
	public static int segmentCount
	{
		get
		{
			switch(Quality.setting)
			{
				case Quality.Preset.High:
					return 4;
			}
			return 2;
		}
	}

	public const float TAKE_CORNER_DISTANCE = 10;


}
