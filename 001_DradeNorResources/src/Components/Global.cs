/*
 * Fixed vendor and application names used to build data and cache paths.
 */
namespace DradeNor.Resources.Components
{
    static class Global
    {
        public static string Vendor { get { return "LorneRo"; } }
        public static string AppName { get { return "Rider"; } }
    }
}
