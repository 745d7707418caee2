/*
 * Converts a decimal temperature between Celsius, Kelvin and Fahrenheit, and returns the input
 * unchanged when both scales match.
 */
#region

using System;

#endregion

namespace SynchroStudioCore.Common.SupportClasses
{
	public class TempConverter
	{
		public static decimal Convert(decimal valueTemp, TempScale fromTemp, TempScale toTemp)
		{
			decimal Result = new decimal();

			if (fromTemp == toTemp)
				return valueTemp;

			// The source is taken to be whichever of the other two scales it is not, so 212
			// Fahrenheit to Kelvin gives (212-32)*5/9+273.15 = 373.15; a target matching no case
			// returns 0.
			switch (toTemp)
			{
				case TempScale.tuCelsius:
					if (fromTemp == TempScale.tuKelvin)
						Result = valueTemp - 273.15M;
					else
						Result = ((valueTemp - 32) * 5) / 9;
					break;
				case TempScale.tuKelvin:
					if (fromTemp == TempScale.tuCelsius)
						Result = valueTemp + 273.15M;
					else
						Result = ((valueTemp - 32) * 5) / 9 + 273.15M;
					break;
				case TempScale.tuFahrenheit:
					if (fromTemp == TempScale.tuCelsius)
						Result = ((valueTemp * 9) / 5) + 32;
					else
						Result = (((valueTemp - 273.15M) * 9) / 5) + 32;
					break;
			}

			return Result;
		}
	}
}
