/*
 * Five static classes each pair a fixed firmware name, a version and a device-settings key. No
 * state is shared between them, and every Version getter builds a new Version object on each read,
 * so callers cannot alter the reported value.
 */
using System;

namespace DradeNor.Resources.Components
{
    static class Firmware_SR21
    {
        public static string Name { get { return "Firmware_SR21"; } }
        /// <summary>
        /// new Version(2, 1) gives Major 2 and Minor 1, with Build and Revision left at -1, so
        /// ToString() yields "2.1"; the other four firmware classes report 1.0 the same way.
        /// </summary>
        public static Version Version { get { return new Version(2, 1); } }
        public static string DeviceSettings { get { return "SR_21"; } }
    }
    
    static class Firmware_DG1K
    {
        public static string Name { get { return "Firmware_DG1K"; } }
        public static Version Version { get { return new Version(1, 0); } }
        public static string DeviceSettings { get { return "DG_1K"; } }
    }

    static class Firmware_DFL
    {
        public static string Name { get { return "Firmware_DFL"; } }
        public static Version Version { get { return new Version(1, 0); } }
        public static string DeviceSettings { get { return "DFL"; } }
    }

    static class Firmware_FANS
    {
        public static string Name { get { return "Firmware_FANS"; } }
        public static Version Version { get { return new Version(1, 0); } }
        public static string DeviceSettings { get { return "FANS"; } }
    }

    static class Firmware_WHEEL
    {
        public static string Name { get { return "Firmware_WHEEL"; } }
        public static Version Version { get { return new Version(1, 0); } }
        public static string DeviceSettings { get { return "WHEEL"; } }
    }

}
