// Stand-in for the engine's test utilities (DradeNor.Common.Utils): only the switch that
// RiderConnection turns on.
namespace DradeNor.Common.Utils
{
    public static class TestUtils
    {
        public static bool EnableTestMode { get; set; }
    }
}
