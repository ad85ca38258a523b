/*
 * Checks how FileSystem builds its paths: the data layout under AppDataRoot (Platforms, Games, VR,
 * MotionProfiles, Scripts, System), the install folders beside AppDir and the cache folders under
 * the vendor folder. The first test swaps AppDataRoot for a fixed temp path and restores the old
 * value in finally, because other tests in the AppDataRoot collection read it.
 */
using System.IO;
using DradeNor.Resources;
using Xunit;

namespace Rider.Tests
{
    [Collection("AppDataRoot")]
    public class FileSystemTests
    {
        [Fact]
        public void DataLayoutBuildsOnAppDataRoot()
        {
            // The folder is never created, because only the composition of the strings is checked.
            string root = Path.Combine(Path.GetTempPath(), "rider-layout");
            string old = FileSystem.AppDataRoot;
            FileSystem.AppDataRoot = root;
            try
            {
                string platform = Path.Combine(root, "Platforms", "P1");
                Assert.Equal(platform, FileSystem.PlatformPath("P1"));
                Assert.Equal(Path.Combine(platform, "platform_config.xml"), FileSystem.MotionConfigPath("P1"));
                Assert.Equal(Path.Combine(platform, "device_config.xml"), FileSystem.DeviceConfigPath("P1"));
                Assert.Equal(Path.Combine(platform, "init_config.xml"), FileSystem.PlatformInitConfigPath("P1"));
                Assert.Equal(Path.Combine(platform, "ranges_limits.xml"), FileSystem.PlatformRangesLimitsPath("P1"));
                Assert.Equal(Path.Combine(root, "Games", "G", "game_motion_config.xml"), FileSystem.GameMotionConfigPath("G"));
                // The calibration file takes the platform's name and sits in the headset's
                // calibration folder.
                Assert.Equal(Path.Combine(root, "VR", "HMD", "calibration", "P1.xml"), FileSystem.VrCalibrationFile("HMD", "P1"));
                Assert.Equal(Path.Combine(root, "MotionProfiles", "Default.xml"), FileSystem.MotionProfilePath("Default"));
                Assert.Equal(Path.Combine(root, "Scripts", "Decoders"), FileSystem.ScriptsDecodersPath);
                Assert.Equal(Path.Combine(root, "System", "main_config.xml"), FileSystem.SystemConfigPath());
            }
            finally
            {
                FileSystem.AppDataRoot = old;
            }
        }

        [Fact]
        public void InstallPathsFollowAppDirParentAndCacheFollowsVendor()
        {
            // Path.Combine leaves ".." as it is, so BinaryPath must match this unnormalised path
            // exactly.
            string binary = Path.Combine(FileSystem.AppDir, "..", "Binary");
            Assert.Equal(binary, FileSystem.BinaryPath);
            Assert.Equal(Path.Combine(binary, "Locale"), FileSystem.LocalePath);

            string cache = FileSystem.CacheFolder();
            // The cache folder ends in the vendor's folder name.
            Assert.Equal("LorneRo", Path.GetFileName(cache));
            // Update downloads go under the application's own subfolder of that cache.
            Assert.Equal(Path.Combine(cache, "Updater", "Downloads"), FileSystem.UpdatesCacheFolder("Updater"));
        }
    }
}
