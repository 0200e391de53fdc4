/*
 * Checks how UnitConverter parses, validates and formats lengths in feet, inches and metric, and
 * how it converts angles and lengths out of database units.
 */
using DORRENO.Revit.ModelChecker.MCCommon;
using Xunit;

namespace RMC.Tests
{
    public class UnitConverterTests
    {
        [Fact]
        public void ParsesImperialAndMetricLengthsAndRejectsMalformed()
        {
            // 10 feet plus 6/12 of a foot gives 10.5.
            Assert.True(UnitConverter.getDecimalFeetFromImperial("10'-6\"", out double feet));
            Assert.Equal(10.5, feet, 6);
            // The sign on "-0" applies to the inches as well, so the result is -0.5, not 0.5.
            Assert.True(UnitConverter.getDecimalFeetFromImperial("-0'-6\"", out feet));
            Assert.Equal(-0.5, feet, 6);
            // 3048 mm divided by 304.8 mm per foot gives exactly 10 feet.
            Assert.True(UnitConverter.getDecimalFeetFromMetric("3048mm", out double metric));
            Assert.Equal(10.0, metric, 6);
            Assert.True(UnitConverter.getDecimalFeetFromMetric("2.5m", out metric));
            Assert.Equal(2.5 / 0.3048, metric, 6);
            Assert.False(UnitConverter.getDecimalFeetFromMetric("ten metres", out metric));
            Assert.False(UnitConverter.ValidateDim("abc'", UnitConverter.UnitTypes.Imperial));
        }

        [Fact]
        public void FormatsFeetAndInchesWithSignAndConvertsAnglesFromDegrees()
        {
            // 5.75/12 feet is 5.75 inches, written as 5 3/4.
            Assert.Equal("0'-5 3/4\"", UnitConverter.GetFormattedValue(5.75 / 12, UnitConverter.UnitTypes.Imperial));
            Assert.Equal("-0'-6\"", UnitConverter.GetFormattedValue(-0.5, UnitConverter.UnitTypes.Imperial));
            // -1.99999 feet rounds to -2'-0" rather than -1'-12".
            Assert.Equal("-2'-0\"", UnitConverter.GetFormattedValue(-1.99999, UnitConverter.UnitTypes.Imperial));

            // The angles are read as degrees: 180 degrees is π radians, and 90 degrees times
            // 400/360 is 100 grads. One foot is 3.048 decimetres.
            Assert.Equal(System.Math.PI, UnitConverter.ConvertFromDbUnits(180, UnitConverter.Units.Radians), 4);
            Assert.Equal(100, UnitConverter.ConvertFromDbUnits(90, UnitConverter.Units.Grads), 6);
            Assert.Equal(3.048, UnitConverter.ConvertFromDbUnits(1, UnitConverter.Units.Decimenters), 6);
            Assert.Contains(UnitConverter.Units.CubicMeters, UnitConverter.GetValidUnits(UnitConverter.UnitClasses.Volume));
        }
    }
}
