/*
 * Tests RiderConnection directly on the folder RiderData builds: platform discovery, game and
 * platform connection, motion profiles and limits, termination and the static log files. Connect
 * calls return a status at once and report their outcome later as events. Each test therefore
 * hooks an EventRecorder before calling and waits for named events. Each test makes a fresh data
 * folder and a connection that is disposed at the end of its using block.
 */
using System.Linq;
using System.IO;
using DradeNor.Resources;
using DradeNor.RiderLib;
using Xunit;

namespace Rider.Tests
{
    [Collection("AppDataRoot")]
    public class RiderConnectionTests
    {
        [Fact]
        public void PlatformsListedFromConfigsAndDetectedWithDeviceConfig()
        {
            RiderData.Create();
            using (var connection = new RiderConnection())
            {
                // Available platforms come from each platform config's Name (P1 and P2). Their
                // order isn't fixed, hence the sort.
                Assert.Equal(new[] { "One", "Two" }, connection.GetAvailablePlatforms().ToArray().OrderBy(n => n));
                // Detection also needs a device config, which only P1 has.
                Assert.Equal(new[] { "One" }, connection.GetDetectedPlatforms());
            }
        }

        [Fact]
        public void ConnectGame()
        {
            RiderData.Create();
            using (var connection = new RiderConnection())
            {
                var events = new EventRecorder(connection);
                connection.ConnectGame(FileSystem.GamePath("G1"));
                // G1's decoder script exists, so the game connects.
                events.WaitFor("GameConnected");
                Assert.Equal(ConnectionStatus.Connected, connection.StatusGame);

                // A missing game config gives Error straight away.
                Assert.Equal(ConnectionStatus.Error, connection.ConnectGame(FileSystem.GamePath("None")));
                Assert.Contains(FileSystem.GameConfigPath("None"), events.WaitFor("GameFailure"));

                // G2 names a script that is absent from Scripts/Decoders. The call is accepted and
                // the failure comes as an event, leaving the status Failed. The earlier
                // GameFailure was removed by WaitFor, so this wait needs a new one.
                connection.ConnectGame(FileSystem.GamePath("G2"));
                Assert.Contains("missing.script", events.WaitFor("GameFailure"));
                Assert.Equal(ConnectionStatus.Failed, connection.StatusGame);

                // A config naming no decoder script ends in Error, not Failed.
                connection.ConnectGame(FileSystem.GamePath("G3"));
                Assert.Contains("no decoder script", events.WaitFor("GameFailure"));
                Assert.Equal(ConnectionStatus.Error, connection.StatusGame);
            }
        }

        [Fact]
        public void ApplyProfileAndMotionLimits()
        {
            RiderData.Create();
            using (var connection = new RiderConnection())
            {
                var events = new EventRecorder(connection);
                // Profiles and limits give their result at once: InitializedOnly when the file
                // exists, otherwise Error plus a failure event carrying the path. Only P1 has a
                // ranges file.
                Assert.Equal(ConnectionStatus.InitializedOnly, connection.ApplyProfile(FileSystem.MotionProfilePath("Default")));
                Assert.Equal(ConnectionStatus.Error, connection.ApplyProfile(FileSystem.MotionProfilePath("Missing")));
                Assert.Contains(FileSystem.MotionProfilePath("Missing"), events.WaitFor("MotionProfileFailure"));

                Assert.Equal(ConnectionStatus.InitializedOnly, connection.ApplyPlatformMotionLimits(FileSystem.PlatformRangesLimitsPath("P1")));
                Assert.Equal(ConnectionStatus.Error, connection.ApplyPlatformMotionLimits(FileSystem.PlatformRangesLimitsPath("P2")));
                Assert.Contains(FileSystem.PlatformRangesLimitsPath("P2"), events.WaitFor("PlatformMotionLimitsFailure"));
            }
        }

        [Fact]
        public void ConnectPlatform()
        {
            RiderData.Create();
            using (var connection = new RiderConnection())
            {
                var events = new EventRecorder(connection);
                Assert.Equal(ConnectionStatus.InitializedOnly, connection.ConnectPlatform("One"));
                events.WaitFor("PlatformConnected");
                Assert.Equal(ConnectionStatus.Connected, connection.StatusPlatform);

                // For unknown platform Three the test asserts an Error, a failure quoting the
                // name, and a PlatformDisconnected with an empty message.
                Assert.Equal(ConnectionStatus.Error, connection.ConnectPlatform("Three"));
                Assert.Contains("'Three'", events.WaitFor("PlatformFailure"));
                Assert.Equal("", events.WaitFor("PlatformDisconnected"));
            }
        }

        [Fact]
        public void ConnectAnyPlatformConnectsTheReadyOneAndFailsTheOneWithoutInitConfig()
        {
            RiderData.Create();
            using (var connection = new RiderConnection())
            {
                var events = new EventRecorder(connection);
                // P2 lacks an init config and fails with that path, while P1 still connects.
                // WaitFor searches the whole list, so the order of the two events doesn't matter.
                Assert.Equal(ConnectionStatus.InitializedOnly, connection.ConnectAnyPlatform());
                Assert.Contains(FileSystem.PlatformInitConfigPath("P2"), events.WaitFor("PlatformFailure"));
                events.WaitFor("PlatformConnected");
            }
        }

        [Fact]
        public void TerminateGameAndPlatform()
        {
            RiderData.Create();
            using (var connection = new RiderConnection())
            {
                var events = new EventRecorder(connection);
                connection.ConnectGame(FileSystem.GamePath("G1"));
                connection.ConnectPlatform("One");
                events.WaitFor("GameConnected");
                connection.TerminateGame();
                events.WaitFor("GameDisconnected");

                events.WaitFor("PlatformConnected");
                connection.TerminatePlatform();
                events.WaitFor("PlatformDisconnected");
                // After TerminatePlatform no platforms are listed and ConnectPlatform answers
                // Error.
                Assert.Empty(connection.GetAvailablePlatforms());
                Assert.Equal(ConnectionStatus.Error, connection.ConnectPlatform("One"));
            }
        }

        [Fact]
        public void LogFilesGetTheirLines()
        {
            string root = RiderData.Create();
            string log = Path.Combine(root, "rider.log"), traffic = Path.Combine(root, "traffic.log"), controller = Path.Combine(root, "controller.log");
            // The log files are static settings, set before the connection exists.
            RiderConnection.SetLogFile(log);
            RiderConnection.SetGameTrafficLogFile(traffic);
            RiderConnection.SetGameControllerLogFile(controller);
            using (var connection = new RiderConnection())
            {
                var events = new EventRecorder(connection);
                connection.ApplyProfile(FileSystem.MotionProfilePath("Missing"));
                connection.ConnectGame(FileSystem.GamePath("G1"));
                connection.ConnectPlatform("One");
                events.WaitFor("GameConnected");
                events.WaitFor("PlatformConnected");
            }
            // The files are read after disposal. The failed profile goes to the main log, game
            // events to the traffic log, and platform commands to the controller log, which names
            // the folder P1 and not the name One.
            Assert.Contains("Missing.xml", File.ReadAllText(log));
            Assert.Contains("Game connected", File.ReadAllText(traffic));
            Assert.Contains("Connect platform P1", File.ReadAllText(controller));
        }
    }
}
