/*
 * Declares the measurement units offered: imperial feet and four metric scales, from kilometers
 * down to centimeters.
 */
using Syrolio.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using linecalc6;

namespace GeoMath
{
    public enum TMeasureUnit {
        muImperialFt,
        muMetricKm,
        muMetricM,
        muMetricDm,
        muMetricCm
    }
}
