/*
 * Converts decimal temperatures between Celsius, Kelvin and Fahrenheit. Matching scales return the
 * input unchanged, and each target case converts from the other two scales.
 */
using System;

namespace AdditionalClasses
{
    public class TempConverter
    {
        public static decimal Convert(decimal valueTemp,
                         TempConverter.TempScale fromTemp, TempConverter.TempScale toTemp)
        {
            decimal rslt;
            // The result stays 0 when toTemp is not one of the three named scales, since no case
            // matches.
            rslt = (decimal)0.0;
            if (fromTemp == toTemp)
            {
                return valueTemp;
            }
            switch (toTemp)
            {
                case TempConverter.TempScale.tuCelsius:
                    // Equal scales have already returned, so the other branch covers Fahrenheit
                    // and also any unnamed source value.
                    if (fromTemp == TempConverter.TempScale.tuKelvin)
                    {
                        rslt = valueTemp - (decimal)27315e-2;
                    }
                    else
                    { //tuFahrenheit
                        // Example: 100 °F gives (100 − 32) × 5 / 9 = 37.777…, rounded to decimal
                        // precision.
                        rslt = (valueTemp - (decimal)32) * (decimal)5 / (decimal)9;
                    }
                    break;
                case TempConverter.TempScale.tuKelvin:
                    if (fromTemp == TempConverter.TempScale.tuCelsius)
                    {
                        rslt = valueTemp + (decimal)27315e-2;
                    }
                    else
                    { //tuFahrenheit
                        // Example: 212 °F gives 100 + 273.15 = 373.15 K.
                        rslt = (valueTemp - (decimal)32) * (decimal)5 / (decimal)9 + (decimal)27315e-2;
                    }
                    break;
                case TempConverter.TempScale.tuFahrenheit:
                    if (fromTemp == TempConverter.TempScale.tuCelsius)
                    {
                        rslt = valueTemp * (decimal)9 / (decimal)5 + (decimal)32;
                    }
                    else
                    { //tsuKelvin
                        // Example: 273.15 K gives 0 × 9 / 5 + 32 = 32 °F.
                        rslt = (valueTemp - (decimal)27315e-2) * (decimal)9 / (decimal)5 + (decimal)32;
                    }
                    break;
            }
            return rslt;
        }

        public enum TempScale : int
        {
            tuCelsius = 1,
            tuKelvin = 2,
            tuFahrenheit = 3
        }
    }
}
