/*
 * Keeps the application's configuration objects in keyed dictionaries and loads the per-platform
 * files. LoadAllPlatformConfigs takes the platform keys from the subfolder names under
 * FileSystem.PlatformsPath and needs a motion config for each one. Its result then drives
 * LoadAllDeviceConfigs, LoadAllPlatformUiConfigs and LoadAllPlatformInitConfigs, which read
 * optional files for the same keys. The platform configs must therefore be loaded first, and a
 * platform missing from them gets none of the other three.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeNor.Common;
using DradeNor.GameInterface;
using DradeNor.Motions;
using DradeNor.Resources;

namespace DradeNor.InteractionLogic
{
    /// <summary>
    /// The loaded configurations, each keyed: platforms by their folder name under
    /// FileSystem.PlatformsPath.
    /// </summary>
    public class Configuration
    {
        public Dictionary<string, PlatformConfig> PlatformConfigs { get; set; } = new Dictionary<string, PlatformConfig>();
        public Dictionary<string, DeviceConfig> DeviceConfigs { get; set; } = new Dictionary<string, DeviceConfig>();
        public Dictionary<string, PlatformUiConfig> PlatformUiConfigs { get; set; } = new Dictionary<string, PlatformUiConfig>();
        public Dictionary<string, PlatformInitConfig> PlatformInitConfigs { get; set; } = new Dictionary<string, PlatformInitConfig>();
        public Dictionary<string, GameConfig> GameConfigs { get; set; } = new Dictionary<string, GameConfig>();
        public Dictionary<string, GameMotionConfig> GameMotionConfigs { get; set; } = new Dictionary<string, GameMotionConfig>();
        public Dictionary<string, MotionProfile> MotionProfiles { get; set; } = new Dictionary<string, MotionProfile>();

        public static Dictionary<string, PlatformConfig> LoadAllPlatformConfigs()
        {
            var configs = new Dictionary<string, PlatformConfig>();
            // A missing platforms folder gives an empty dictionary, not an error.
            if (Directory.Exists(FileSystem.PlatformsPath))
            {
                foreach (var folder in Directory.GetDirectories(FileSystem.PlatformsPath))
                {
                    string key = Path.GetFileName(folder);
                    // Unlike the optional files, a platform folder whose motion config is absent
                    // or unreadable makes Support.LoadConfig throw, which ends the whole load.
                    configs[key] = Support.LoadConfig<PlatformConfig>(FileSystem.MotionConfigPath(key), key);
                }
            }
            return configs;
        }

        public static Dictionary<string, DeviceConfig> LoadAllDeviceConfigs(Dictionary<string, PlatformConfig> platformConfigs)
        {
            return LoadAllPresent<DeviceConfig>(platformConfigs, FileSystem.DeviceConfigPath);
        }

        public static Dictionary<string, PlatformUiConfig> LoadAllPlatformUiConfigs(Dictionary<string, PlatformConfig> platformConfigs)
        {
            return LoadAllPresent<PlatformUiConfig>(platformConfigs, FileSystem.PlatformUiConfigPath);
        }

        public static Dictionary<string, PlatformInitConfig> LoadAllPlatformInitConfigs(Dictionary<string, PlatformConfig> platformConfigs)
        {
            return LoadAllPresent<PlatformInitConfig>(platformConfigs, FileSystem.PlatformInitConfigPath);
        }

        /// <summary>
        /// Loads the file of each platform, leaving out a platform whose file is absent.
        /// </summary>
        private static Dictionary<string, T> LoadAllPresent<T>(Dictionary<string, PlatformConfig> platformConfigs, Func<string, string> path)
        {
            var configs = new Dictionary<string, T>();
            foreach (var key in platformConfigs.Keys)
            {
                // Only files present at this check are read, but a file that is present and
                // malformed still throws from LoadConfig and ends the load.
                if (File.Exists(path(key)))
                {
                    configs[key] = Support.LoadConfig<T>(path(key), key);
                }
            }
            return configs;
        }
    }
}
