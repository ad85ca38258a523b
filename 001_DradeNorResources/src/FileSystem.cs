/*
 * Builds the absolute paths the application reads and writes: install-relative folders taken from
 * the working directory at startup, per-item data folders under a shared documents root, and a
 * per-user cache folder. Most members join a folder with a fixed file or folder name, so callers
 * pass a key such as a game, platform, device, VR setup or profile and get that item's full path.
 * Paths built from AppDataRoot are recomputed on every call, while RootPath, BinaryPath and
 * PathsFile are fixed once at class initialization. The cache root is resolved on first use and
 * then kept.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using DradeNor.Resources.Components;

namespace DradeNor.Resources
{
    public static class FileSystem
    {
        /// <summary>
        /// Initialized from the process's current directory when the class initializes; static
        /// initializers run in text order, so this value exists before RootPath, BinaryPath and
        /// PathsFile are computed from it, and setting AppDir later does not change those readonly
        /// fields.
        /// </summary>
        public static string AppDir { get; set; } = Path.GetFullPath(".");
        /// <summary>
        /// Path.Combine does not collapse "..", so an AppDir of C:\App\bin gives C:\App\bin\..
        /// rather than C:\App.
        /// </summary>
        public static readonly string RootPath = Path.Combine(AppDir, "..");
        public static readonly string BinaryPath = Path.Combine(RootPath, "Binary");
        public static readonly string SpecialDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
        /// <summary>
        /// With the vendor and app names this becomes SpecialDir\LorneRo\Rider; unlike the readonly
        /// fields it can be reassigned, and every getter below that uses it picks up the new value
        /// on its next call.
        /// </summary>
        public static string AppDataRoot { get; set; } = Path.Combine(SpecialDir, Global.Vendor, Global.AppName);

        /// <summary>
        /// Fixed at initialization from the startup AppDir, so reassigning AppDir does not move
        /// this file.
        /// </summary>
        public static readonly string PathsFile = Path.Combine(AppDir, "paths.config");
        /// <summary>
        /// Appended to motion profile keys by MotionProfilePath; VrCalibrationFile writes its
        /// ".xml" suffix directly instead.
        /// </summary>
        public static readonly string ConfigExtension = ".xml";

        public static readonly string SystemConfigFileName = "main_config.xml";
        public static readonly string UpdateConfigFileName = "update_config.xml";
        public static readonly string PlatformBindingsFileName = "platform_bindings.xml";

        public static readonly string GameConfigFileName = "game_config.xml";
        public static readonly string GameMotionConfigFileName = "game_motion_config.xml";
        public static readonly string GameDeviceOutputsFileName = "device_outputs.xml";
        public static readonly string ImageFileName = "image.jpg";
        public static readonly string ManualConfigurationDescriptionFileName = "manual_telemetry_configuration.txt";

        public static readonly string PlatformConfigFileName = "platform_config.xml";

        public static readonly string PlatformUiConfigFileName = "platformui_config.xml";

        public static readonly string PlatformDeviceConfigFileName = "device_config.xml";

        public static readonly string PlatformInitConfigFileName = "init_config.xml";

        public static readonly string PlatformRangesLimitsFileName = "ranges_limits.xml";

        public static readonly string PlatformImageFileName = "image.jpg";
        public static readonly string PlatformDescriptionFileName = "description.txt";
        public static readonly string InputDeviceUiConfigFileName = "deviceui_config.xml";
        public static readonly string InputDeviceDescriptionFileName = "description.txt";
        public static readonly string InputDeviceImageFileName = "image.jpg";
        public static readonly string VrConfigFileName = "vr_config.xml";
        public static readonly string VrUiConfigFileName = "vrui_config.xml";
        public static readonly string VrImageFileName = "image.jpg";
        public static readonly string VrInstallationDescriptionFileName = "installation.txt";

        // ScriptsPath
        public static string ScriptsPath
        {
            get
            {
                return Path.Combine(AppDataRoot, "Scripts");
            }
        }

        /// <summary>
        /// The subfolder names are exposed on their own so they can be used as relative names,
        /// while the *Path properties below join them onto ScriptsPath.
        /// </summary>
        public static string ScriptsDecodersSubDir
        {
            get
            {
                return "Decoders";
            }
        }

        public static string ScriptsConnectorsSubDir
        {
            get
            {
                return "Connectors";
            }
        }

        public static string ScriptsAutoTelemetrySubDir
        {
            get
            {
                return "AutoTelemetry";
            }
        }

        /// <summary>
        /// For example, an AppDataRoot of D:\Data gives D:\Data\Scripts\Decoders.
        /// </summary>
        public static string ScriptsDecodersPath
        {
            get
            {
                return Path.Combine(ScriptsPath, ScriptsDecodersSubDir);
            }
        }

        public static string ScriptsConnectorsPath
        {
            get
            {
                return Path.Combine(ScriptsPath, ScriptsConnectorsSubDir);
            }
        }

        public static string ScriptsAutoTelemetryPath
        {
            get
            {
                return Path.Combine(ScriptsPath, ScriptsAutoTelemetrySubDir);
            }
        }
        // GamesPath
        public static string GamesPath
        {
            get
            {
                return Path.Combine(AppDataRoot, "Games");
            }
        }
        // PlatformsPath
        public static string PlatformsPath
        {
            get
            {
                return Path.Combine(AppDataRoot, "Platforms");
            }
        }
        // InputDevicesPath
        public static string InputDevicesPath
        {
            get
            {
                return Path.Combine(AppDataRoot, "Devices");
            }
        }
        // VrsPath
        public static string VrsPath
        {
            get
            {
                return Path.Combine(AppDataRoot, "VR");
            }
        }
        // SystemPath
        public static string SystemPath
        {
            get
            {
                return Path.Combine(AppDataRoot, "System");
            }
        }
        // MotionProfilesPath
        public static string MotionProfilesPath
        {
            get
            {
                return Path.Combine(AppDataRoot, "MotionProfiles");
            }
        }
        // LocalePath
        public static string LocalePath
        {
            get
            {
                // Built from BinaryPath, so locale files follow the install location fixed at
                // startup rather than AppDataRoot.
                return Path.Combine(BinaryPath, "Locale");
            }
        }

        public static string LogsPath
        {
            get
            {
                return Path.Combine(AppDataRoot, "logs");
            }
        }

        /// <summary>
        /// The three system files share SystemPath and differ only in file name.
        /// </summary>
        public static string SystemConfigPath()
        {
            return Path.Combine(SystemPath, SystemConfigFileName);
        }

        public static string UpdateConfigPath()
        {
            return Path.Combine(SystemPath, UpdateConfigFileName);
        }

        public static string PlatformBindingsPath()
        {
            return Path.Combine(SystemPath, PlatformBindingsFileName);
        }

        /// <summary>
        /// The key becomes a folder name under GamesPath; as with any Path.Combine call, a rooted
        /// key replaces the base, so "C:\x" would return "C:\x" unchanged.
        /// </summary>
        public static string GamePath(string gameKey)
        {
            return Path.Combine(GamesPath, gameKey);
        }

        public static string GameConfigPath(string gameKey)
        {
            return Path.Combine(GamePath(gameKey), GameConfigFileName);
        }

        public static string GameMotionConfigPath(string gameKey)
        {
            return Path.Combine(GamePath(gameKey), GameMotionConfigFileName);
        }

        public static string GameDeviceOutputsPath(string gameKey)
        {
            return Path.Combine(GamePath(gameKey), GameDeviceOutputsFileName);
        }

        public static string GameImagePath(string gameKey)
        {
            return Path.Combine(GamePath(gameKey), ImageFileName);
        }

        /// <summary>
        /// Although the parameter is named key, it is a game key: the text file sits in the game's
        /// folder beside game_config.xml.
        /// </summary>
        public static string ManualConfigurationDescriptionPath(string key)
        {
            return Path.Combine(GamePath(key), ManualConfigurationDescriptionFileName);
        }

        /// <summary>
        /// Resolves under the platform folder, not InputDevicePath, giving
        /// Platforms\key\device_config.xml.
        /// </summary>
        public static string DeviceConfigPath(string key)
        {
            return Path.Combine(PlatformPath(key), PlatformDeviceConfigFileName);
        }

        /// <summary>
        /// Returns the platform_config.xml in that platform's folder.
        /// </summary>
        public static string MotionConfigPath(string key)
        {
            return Path.Combine(PlatformPath(key), PlatformConfigFileName);
        }

        /// <summary>
        /// The profile key gets the .xml extension appended, so "Default" maps to
        /// MotionProfiles\Default.xml.
        /// </summary>
        public static string MotionProfilePath(string key)
        {
            return Path.Combine(MotionProfilesPath, key + ConfigExtension);
        }

        /// <summary>
        /// The argument may hold a relative subpath, which is joined onto ScriptsPath as given.
        /// </summary>
        public static string ScriptPath(string scriptFile)
        {
            return Path.Combine(ScriptsPath, scriptFile);
        }

        public static string PlatformPath(string key)
        {
            return Path.Combine(PlatformsPath, key);
        }

        public static string PlatformImagePath(string key)
        {
            return Path.Combine(PlatformPath(key), PlatformImageFileName);
        }

        public static string PlatformDescriptionPath(string key)
        {
            return Path.Combine(PlatformPath(key), PlatformDescriptionFileName);
        }

        public static string PlatformInitConfigPath(string key)
        {
            return Path.Combine(PlatformPath(key), PlatformInitConfigFileName);
        }

        public static string PlatformUiConfigPath(string key)
        {
            return Path.Combine(PlatformPath(key), PlatformUiConfigFileName);
        }

        public static string PlatformRangesLimitsPath(string key)
        {
            return Path.Combine(PlatformPath(key), PlatformRangesLimitsFileName);
        }

        /// <summary>
        /// Input devices are stored under the "Devices" folder, so key "Pad" gives
        /// AppDataRoot\Devices\Pad.
        /// </summary>
        public static string InputDevicePath(string key)
        {
            return Path.Combine(InputDevicesPath, key);
        }

        public static string InputDeviceDescriptionPath(string key)
        {
            return Path.Combine(InputDevicePath(key), InputDeviceDescriptionFileName);
        }

        public static string InputDeviceImagePath(string key)
        {
            return Path.Combine(InputDevicePath(key), InputDeviceImageFileName);
        }

        public static string InputDeviceUiConfigPath(string key)
        {
            return Path.Combine(InputDevicePath(key), InputDeviceUiConfigFileName);
        }

        public static string VrPath(string key)
        {
            return Path.Combine(VrsPath, key);
        }

        public static string VrConfigPath(string key)
        {
            return Path.Combine(VrPath(key), VrConfigFileName);
        }

        public static string VrUiConfigPath(string key)
        {
            return Path.Combine(VrPath(key), VrUiConfigFileName);
        }

        public static string VrImagePath(string key)
        {
            return Path.Combine(VrPath(key), VrImageFileName);
        }

        public static string VrInstallationDescriptionPath(string key)
        {
            return Path.Combine(VrPath(key), VrInstallationDescriptionFileName);
        }

        public static string VrFilesDirectory(string key)
        {
            return Path.Combine(VrPath(key), "files");
        }

        /// <summary>
        /// Calibration is stored per VR setup and per motion key, so vrkey "HMD" with motionkey
        /// "P1" gives VR\HMD\calibration\P1.xml.
        /// </summary>
        public static string VrCalibrationFile(string vrkey, string motionkey)
        {
            return Path.Combine(VrPath(vrkey), "calibration", motionkey + ".xml");
        }

        // BEGIN CACHE ROOT METHODS
        private static string cacheRoot = null;
        /// <summary>
        /// Resolved on the first read and stored in cacheRoot, so later reads skip the folder
        /// lookups.
        /// </summary>
        private static string CacheRootDir
        {
            get
            {
                if (cacheRoot == null)
                {
                    // GetFolderPath returns an empty string when the folder is not available,
                    // which is why each step tests for "" before falling back.
                    cacheRoot = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
                    if (cacheRoot == "")
                    {
                        // Second choice is the non-roaming local application data folder, also
                        // requested with the Create option.
                        cacheRoot = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                    }
                    if (cacheRoot == "")
                    {
                        // use RootPath as fallback
                        cacheRoot = Path.Combine(RootPath, "_cache");
                        // Only this last fallback creates its folder here; the first two rely on
                        // SpecialFolderOption.Create.
                        if (!Directory.Exists(cacheRoot))
                        {
                            Directory.CreateDirectory(cacheRoot);
                        }
                    }
                }
                return cacheRoot;
            }
        }

        /// <summary>
        /// Adds the vendor folder under the cache root, giving for example &lt;cache
        /// root&gt;\LorneRo; this method does not create that folder.
        /// </summary>
        public static string CacheFolder()
        {
            return Path.Combine(CacheRootDir, Global.Vendor);
        }
        public static string CacheFolder(string component)
        {
            return Path.Combine(CacheFolder(), component);
        }

        /// <summary>
        /// For component "Rider" this yields &lt;cache root&gt;\LorneRo\Rider\Downloads.
        /// </summary>
        public static string UpdatesCacheFolder(string component)
        {
            return Path.Combine(CacheFolder(component), "Downloads");
        }
        // END CACHE ROOT METHODS

        public static string GetRelativePath(string relativeTo, string path)
        {
            // The native call needs to know whether each end is a file or a directory;
            // GetPathAttribute decides that by checking the disk.
            int relativeToAttr = GetPathAttribute(relativeTo);
            int pathAttr = GetPathAttribute(path);

            StringBuilder sb = new StringBuilder(260); // MAX_PATH
            // PathRelativePathTo returns 0 when no relative path exists between the two, such as
            // paths on different drives, which is turned into an exception.
            if (PathRelativePathTo(sb, relativeTo, relativeToAttr, path, pathAttr) == 0)
            {
                throw new ArgumentException("Internal error: GetRelativePath(): Paths must have a common prefix");
            }

            var newPath = sb.ToString();

            // The native call marks child paths with a leading ".\" prefix, so relativeTo C:\a and
            // path C:\a\b\f.txt give ".\b\f.txt", which this block cuts down to "b\f.txt"; results
            // starting with ".." are left as they are.
            if (newPath.StartsWith(".\\") || newPath.StartsWith("./"))
            {
                newPath = newPath.Substring(2);
            }

            return newPath;
        }

        /// <summary>
        /// Win32 attribute values passed to PathRelativePathTo to mark each end as a directory or a
        /// normal file.
        /// </summary>
        private const int FILE_ATTRIBUTE_DIRECTORY = 0x10;
        private const int FILE_ATTRIBUTE_NORMAL = 0x80;
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int PathRelativePathTo(StringBuilder pszPath, string pszFrom, int dwAttrFrom, string pszTo, int dwAttrTo);

        // shlwapi PathFileExists can't handle directories with more than 259 characters.
        // This is a alternative that returns a FileAttribute
        private static int GetPathAttribute(string path)
        {
            // Any path that is not an existing file, including one that does not exist at all, is
            // treated as a directory.
            if (File.Exists(path))
            {
                return FILE_ATTRIBUTE_NORMAL;
            }

            return FILE_ATTRIBUTE_DIRECTORY;
        }

    }
}
