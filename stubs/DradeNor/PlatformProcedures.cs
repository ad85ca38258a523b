// Stand-in for the platform device procedures: a timer pass stands in for device detection and
// connection. A platform counts as detected when its device config was loaded. No device is
// talked to; each command is written to the DeviceCommunicationLogger log.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DradeNor.CommandCenter;
using DradeNor.Common;
using DradeNor.GameInterface;
using DradeNor.Motions;
using DradeNor.Motions.Features;
using DradeNor.Resources;

namespace DradeNor.InteractionLogic
{
    public class PlatformProcedures : IDisposable
    {
        private const int PassMilliseconds = 50;

        private readonly MotionSupervisor motion;
        private readonly Configuration configuration;
        private readonly HashSet<string> enabled = new HashSet<string>();
        private readonly HashSet<string> connected = new HashSet<string>();
        private readonly HashSet<string> failed = new HashSet<string>();
        private Timer timer;

        public event EventHandler<PlatformEventArgs> PlatformConnected;
        public event EventHandler<PlatformEventArgs> PlatformDisconnected;
        public event EventHandler<PlatformEventArgs> PlatformConfigurationFailure;

        public PlatformProcedures(MotionSupervisor motion, ControllerSupervisor controller, GameSupervisor game, Configuration configuration)
        {
            this.motion = motion;
            this.configuration = configuration;
        }

        public void Start()
        {
            timer = new Timer(Pass, null, 0, PassMilliseconds);
        }

        public bool IsDetected(string key)
        {
            return configuration.DeviceConfigs.ContainsKey(key);
        }

        public void EnablePlatform(string key)
        {
            Log("Enable platform " + key);
            lock (enabled)
            {
                enabled.Add(key);
            }
        }

        public void DisablePlatform(string key)
        {
            Log("Disable platform " + key);
            bool wasConnected;
            lock (enabled)
            {
                enabled.Remove(key);
                failed.Remove(key);
                wasConnected = connected.Remove(key);
            }
            if (wasConnected)
            {
                PlatformDisconnected?.Invoke(this, new PlatformEventArgs());
            }
        }

        public void Disconnect()
        {
            string[] keys;
            lock (enabled)
            {
                keys = enabled.ToArray();
            }
            foreach (var key in keys)
            {
                DisablePlatform(key);
            }
        }

        public void SelectMotionProfile(MotionProfile profile)
        {
            Log("Select motion profile");
            motion.Profile = profile;
        }

        public void ChangeMotionRanges(MotionRanges ranges)
        {
            Log("Change motion ranges");
            motion.Ranges = ranges;
        }

        public void Dispose()
        {
            timer?.Dispose();
        }

        /// <summary>
        /// An enabled platform without an init config fails once; an enabled, detected one
        /// connects.
        /// </summary>
        private void Pass(object state)
        {
            var failures = new List<string>();
            var connections = new List<string>();
            lock (enabled)
            {
                foreach (var key in enabled)
                {
                    if (!configuration.PlatformInitConfigs.ContainsKey(key))
                    {
                        if (failed.Add(key))
                        {
                            failures.Add(key);
                        }
                    }
                    else if (IsDetected(key) && connected.Add(key))
                    {
                        connections.Add(key);
                    }
                }
            }
            foreach (var key in failures)
            {
                Log("Platform " + key + " not configured: missing " + FileSystem.PlatformInitConfigPath(key));
                var reports = new[] { new Report("Platform init config not found: " + FileSystem.PlatformInitConfigPath(key)) };
                PlatformConfigurationFailure?.Invoke(this, new PlatformEventArgs() { Reports = reports });
            }
            foreach (var key in connections)
            {
                Log("Connect platform " + key);
                PlatformConnected?.Invoke(this, new PlatformEventArgs());
            }
        }

        private static void Log(string message)
        {
            Logger.Log<ControllerEndpoint.DeviceCommunicationLogger>(message);
        }
    }
}
