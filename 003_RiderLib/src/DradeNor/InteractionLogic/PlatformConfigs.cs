/*
 * Configuration types that Configuration loads per platform, and the event arguments that carry
 * platform reports.
 */
using DradeNor.Common;

namespace DradeNor.InteractionLogic
{
    public class PlatformConfig
    {
        public string Name { get; set; }
    }

    public class DeviceConfig
    {
    }

    public class PlatformUiConfig
    {
    }

    public class PlatformInitConfig
    {
    }

    public class PlatformEventArgs : ReportsEventArgs
    {
    }
}
