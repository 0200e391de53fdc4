using DORRENO.Revit.ModelChecker.MCCommon;
using Xunit;

namespace RMC.Tests
{
    public class UnitConverterTests
    {
        [Fact]
        public void ParsesImperialAndMetricLengthsAndRejectsMalformed()
        {
            Assert.True(UnitConverter.getDecimalFeetFromImperial("10'-6\"", out double feet));
            Assert.Equal(10.5, feet, 6);
            Assert.True(UnitConverter.getDecimalFeetFromMetric("3048mm", out double metric));
            Assert.Equal(10.0, metric, 6);
            Assert.True(UnitConverter.getDecimalFeetFromMetric("2.5m", out metric));
            Assert.Equal(2.5 / 0.3048, metric, 6);
            Assert.False(UnitConverter.getDecimalFeetFromMetric("ten metres", out metric));
            Assert.False(UnitConverter.ValidateDim("abc'", UnitConverter.UnitTypes.Imperial));
        }
    }
}
