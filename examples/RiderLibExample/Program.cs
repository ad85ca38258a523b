/*
 * Runs one RiderConnection end to end from the command line. It points FileSystem at a data folder
 * and sets the three log files, then subscribes to every connection event. It lists platforms,
 * connects the game and a platform with sample names, and waits for their outcome. Finally it
 * terminates both and prints the statuses again. The root and log files are set before the
 * connection is created. Handlers are attached before any Connect call, so events raised early on
 * other threads still reach them.
 */
using System;
using System.Threading;
using DradeNor.Resources;
using DradeNor.RiderLib;

namespace RiderLibExample
{
    /// <summary>
    /// Usage: RiderLibExample DATA_FOLDER LOG_FILE GAME_TRAFFIC_LOG_FILE GAME_CONTROLLER_LOG_FILE
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("usage: RiderLibExample DATA_FOLDER LOG_FILE GAME_TRAFFIC_LOG_FILE GAME_CONTROLLER_LOG_FILE");
                return 2;
            }

            FileSystem.AppDataRoot = args[0];
            RiderConnection.SetLogFile(args[1]);
            RiderConnection.SetGameTrafficLogFile(args[2]);
            RiderConnection.SetGameControllerLogFile(args[3]);

            using (var connection = new RiderConnection())
            {
                // Each event is set by either the connected handler or the failure handler, so a
                // wait ends on the first outcome of either kind.
                var gameConnected = new ManualResetEventSlim();
                var platformConnected = new ManualResetEventSlim();
                connection.GameConnected += (s, e) => { Print("GameConnected", e); gameConnected.Set(); };
                connection.GameDisconnected += (s, e) => Print("GameDisconnected", e);
                connection.GameFailure += (s, e) => { Print("GameFailure", e); gameConnected.Set(); };
                connection.PlatformConnected += (s, e) => { Print("PlatformConnected", e); platformConnected.Set(); };
                connection.PlatformDisconnected += (s, e) => Print("PlatformDisconnected", e);
                connection.PlatformFailure += (s, e) => { Print("PlatformFailure", e); platformConnected.Set(); };
                connection.MotionProfileFailure += (s, e) => Print("MotionProfileFailure", e);
                connection.PlatformMotionLimitsFailure += (s, e) => Print("PlatformMotionLimitsFailure", e);

                Console.WriteLine("Available platforms: " + string.Join(", ", connection.GetAvailablePlatforms()));
                Console.WriteLine("Detected platforms: " + string.Join(", ", connection.GetDetectedPlatforms()));
                Console.WriteLine("ConnectGame: " + connection.ConnectGame(FileSystem.GamePath("Game1")));
                Console.WriteLine("ApplyProfile: " + connection.ApplyProfile(FileSystem.MotionProfilePath("Default")));
                Console.WriteLine("ConnectPlatform: " + connection.ConnectPlatform("Platform One"));
                Console.WriteLine("ApplyPlatformMotionLimits: " + connection.ApplyPlatformMotionLimits(FileSystem.PlatformRangesLimitsPath("Platform1")));

                // Each wait is bounded at five seconds and its result is ignored, so the statuses
                // print even if no game or platform event came.
                gameConnected.Wait(TimeSpan.FromSeconds(5));
                platformConnected.Wait(TimeSpan.FromSeconds(5));
                Console.WriteLine("StatusGame: " + connection.StatusGame + ", StatusPlatform: " + connection.StatusPlatform);

                // Terminating happens before Dispose, so the statuses after termination and the
                // platform list are read from a connection that still exists.
                connection.TerminateGame();
                connection.TerminatePlatform();
                Console.WriteLine("After terminating, StatusGame: " + connection.StatusGame + ", StatusPlatform: " + connection.StatusPlatform);
                Console.WriteLine("Available platforms: " + string.Join(", ", connection.GetAvailablePlatforms()));
            }
            return 0;
        }

        static void Print(string name, ConnectionEventArgs e)
        {
            // Connection events carry an empty ErrorMessage when there are no reports, so a
            // message is appended only when it is non-empty.
            Console.WriteLine("event " + name + (e.ErrorMessage.Length > 0 ? ": " + e.ErrorMessage : ""));
        }
    }
}
