/*
 * Builds a fresh data folder under the temp directory and points FileSystem.AppDataRoot at it, so
 * every later FileSystem path in a test resolves inside it. Because that is static state, the
 * tests that call it share the AppDataRoot collection. EventRecorder turns RiderConnection events
 * or native callbacks into (name, message) pairs and lets a test block until a named one arrives.
 * Add and WaitFor synchronise on the list through Monitor, so events raised on other threads wake
 * a waiting test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DradeNor.Resources;
using DradeNor.RiderLib;

namespace Rider.Tests
{
    /// <summary>
    /// A data folder in a temporary directory, made FileSystem.AppDataRoot: platform P1 complete
    /// ("One"), P2 with only its platform config ("Two"); game G1 with its decoder script, G2 whose
    /// script is missing, G3 naming none; the Default motion profile.
    /// </summary>
    static class RiderData
    {
        public static string Create()
        {
            // Each call makes a new uniquely named folder.
            string root = Directory.CreateTempSubdirectory("rider-data").FullName;
            FileSystem.AppDataRoot = root;
            Write(FileSystem.MotionConfigPath("P1"), "<PlatformConfig><Name>One</Name></PlatformConfig>");
            Write(FileSystem.DeviceConfigPath("P1"), "<DeviceConfig />");
            Write(FileSystem.PlatformInitConfigPath("P1"), "<PlatformInitConfig />");
            Write(FileSystem.PlatformRangesLimitsPath("P1"), "<MotionRanges />");
            Write(FileSystem.MotionConfigPath("P2"), "<PlatformConfig><Name>Two</Name></PlatformConfig>");
            // G3's GameConfig is left empty, without a DecoderScript element.
            foreach (var (game, script) in new[] { ("G1", "<DecoderScript>g1.script</DecoderScript>"), ("G2", "<DecoderScript>missing.script</DecoderScript>"), ("G3", "") })
            {
                Write(FileSystem.GameConfigPath(game), "<GameConfig>" + script + "</GameConfig>");
                Write(FileSystem.GameMotionConfigPath(game), "<GameMotionConfig />");
            }
            // Only g1.script is written, so G2's missing.script is absent.
            Write(Path.Combine(FileSystem.ScriptsDecodersPath, "g1.script"), "");
            Write(FileSystem.MotionProfilePath("Default"), "<MotionProfile />");
            return root;
        }

        static void Write(string path, string text)
        {
            // Parent folders are made first, because WriteAllText needs them.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }
    }

    /// <summary>
    /// Records a connection's events; WaitFor takes the first one of that name, waiting for it.
    /// </summary>
    class EventRecorder
    {
        /// <summary>
        /// WaitFor removes each event it returns, so a second wait for the same name needs a second
        /// event.
        /// </summary>
        readonly List<(string Name, string Message)> events = new List<(string, string)>();

        /// <summary>
        /// Used for callbacks fed straight into Add, as EntryPointTests does.
        /// </summary>
        public EventRecorder()
        {
        }

        public EventRecorder(RiderConnection connection)
        {
            // Only each event's ErrorMessage is kept.
            connection.GameConnected += (s, e) => Add(("GameConnected", e.ErrorMessage));
            connection.GameDisconnected += (s, e) => Add(("GameDisconnected", e.ErrorMessage));
            connection.GameFailure += (s, e) => Add(("GameFailure", e.ErrorMessage));
            connection.PlatformConnected += (s, e) => Add(("PlatformConnected", e.ErrorMessage));
            connection.PlatformDisconnected += (s, e) => Add(("PlatformDisconnected", e.ErrorMessage));
            connection.PlatformFailure += (s, e) => Add(("PlatformFailure", e.ErrorMessage));
            connection.MotionProfileFailure += (s, e) => Add(("MotionProfileFailure", e.ErrorMessage));
            connection.PlatformMotionLimitsFailure += (s, e) => Add(("PlatformMotionLimitsFailure", e.ErrorMessage));
        }

        public void Add((string, string) e)
        {
            lock (events)
            {
                events.Add(e);
                // Wakes every waiter, and each one searches again for its own name.
                Monitor.PulseAll(events);
            }
        }

        public string WaitFor(string name)
        {
            lock (events)
            {
                do
                {
                    // The list is searched before any wait, so an event raised before WaitFor is
                    // still found.
                    int i = events.FindIndex(e => e.Name == name);
                    if (i >= 0)
                    {
                        string message = events[i].Message;
                        events.RemoveAt(i);
                        return message;
                    }
                }
                while (Monitor.Wait(events, TimeSpan.FromSeconds(5)));
            }
            // Reached only when a wait timed out without the event.
            throw new TimeoutException("No " + name + " event");
        }
    }
}
