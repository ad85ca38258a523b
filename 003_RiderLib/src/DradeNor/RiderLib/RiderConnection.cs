/*
 * Wraps a game supervisor, a motion supervisor, a controller supervisor and platform procedures
 * behind one object that reports game and platform state as ConnectionStatus values and events.
 * The constructor wires the parts together, loads the platform, device, UI and init
 * configurations, subscribes to game and platform events and starts the platform procedures. Each
 * public connect or apply call loads its config from a path, stores it in the shared Configuration
 * under the fixed key and passes it on. Load errors are logged, raised on the matching failure
 * event and returned as Error. Both status fields are also rewritten by the event handlers, so a
 * returned InitializedOnly can later become Connected, Failed or Error.
 */
using DradeNor.CommandCenter;
using DradeNor.Common;
using DradeNor.Common.Utils;
using DradeNor.GameInterface;
using DradeNor.InteractionLogic;
using DradeNor.Motions;
using DradeNor.Motions.Features;
using DradeNor.Resources;
using System;
using System.Collections.Generic;

namespace DradeNor.RiderLib
{
    public class RiderConnection : IDisposable
    {
        /// <summary>
        /// Static, so it is not tied to any instance; it sends the global logger's output to the
        /// given path.
        /// </summary>
        public static void SetLogFile(string path)
        {
            Logger.Setup<Logger.GlobalLoggerTag>(path);
        }

        public static void SetGameTrafficLogFile(string path)
        {
            Logger.Setup<GameDataLogger>(path);
        }

        public static void SetGameControllerLogFile(string path)
        {
            Logger.Setup<ControllerEndpoint.DeviceCommunicationLogger>(path);
        }

        /// <summary>
        /// A static constructor runs once, before the first instance is made or any static member
        /// is used, so test mode is already on when the setup methods or the constructor run.
        /// </summary>
        static RiderConnection()
        {
            TestUtils.EnableTestMode = true;
        }

        /// <summary>
        /// Success events get their message from PrepareEventsArgs(null); failure events carry the
        /// combined text of the reports or of the caught exception.
        /// </summary>
        public event EventHandler<ConnectionEventArgs> GameConnected;
        public event EventHandler<ConnectionEventArgs> GameDisconnected;
        public event EventHandler<ConnectionEventArgs> GameFailure;
        public event EventHandler<ConnectionEventArgs> PlatformConnected;
        public event EventHandler<ConnectionEventArgs> PlatformDisconnected;
        public event EventHandler<ConnectionEventArgs> PlatformFailure;
        public event EventHandler<ConnectionEventArgs> MotionProfileFailure;
        public event EventHandler<ConnectionEventArgs> PlatformMotionLimitsFailure;

        /// <summary>
        /// These fields are written both by the public calls and by the event handlers, so they
        /// hold whichever happened last.
        /// </summary>
        private ConnectionStatus _StatusGame;
        private ConnectionStatus _StatusPlatform;
        /// <summary>
        /// Set once in the constructor and used as the single slot for the game config, the motion
        /// config and the motion profile, so each new ConnectGame or ApplyProfile replaces the
        /// previous entry.
        /// </summary>
        private string key;
        private GameSupervisor game;
        private MotionSupervisor motion;
        private ControllerSupervisor controller;
        private PlatformProcedures platform;
        private Configuration configuration;

        public ConnectionStatus StatusGame { get { return _StatusGame; } set { _StatusGame = value; } }
        public ConnectionStatus StatusPlatform { get { return _StatusPlatform; } set { _StatusPlatform = value; } }


        #region Constructor and destructor

        /// <summary>
        /// The order matters: default factories come first, then the supervisors, because motion
        /// needs both controller and game. Configuration must be loaded before PlatformProcedures
        /// receives it. Start is called last, after the handlers are subscribed, so events raised
        /// while starting are not lost. Both statuses begin as Down.
        /// </summary>
        public RiderConnection()
        {
            key = "RIDERLIB";
            SetupFactories.Default();

            controller = new ControllerSupervisor();
            game = new GameSupervisor();
            game.GameConnected += OnGameConnected;
            game.GameFinished += OnGameDisconnected;
            game.GameConnectionFailed += OnGameFailure;
            motion = new MotionSupervisor(controller, game);
            _StatusGame = ConnectionStatus.Down;
            _StatusPlatform = ConnectionStatus.Down;

            configuration = new Configuration();
            configuration.PlatformConfigs = Configuration.LoadAllPlatformConfigs();
            // Device, UI and init configs are derived from the platform configs, so
            // PlatformConfigs must be loaded first.
            configuration.DeviceConfigs = Configuration.LoadAllDeviceConfigs(configuration.PlatformConfigs);
            configuration.PlatformUiConfigs = Configuration.LoadAllPlatformUiConfigs(configuration.PlatformConfigs);
            configuration.PlatformInitConfigs = Configuration.LoadAllPlatformInitConfigs(configuration.PlatformConfigs);

            platform = new PlatformProcedures(motion, controller, game, configuration);
            platform.PlatformConnected += OnPlatformConnected;
            platform.PlatformDisconnected += OnPlatformDisconnected;
            platform.PlatformConfigurationFailure += OnPlatformConfigurationFailure;
            platform.Start();
        }

        /// <summary>
        /// The class declares no finalizer, so this is only reached with disposing true, from
        /// Dispose().
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Delete();
            }
        }

        /// <summary>
        /// Disposes the platform procedures that the constructor started.
        /// </summary>
        private void Delete()
        {
            platform.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Stamps the fixed key onto both configs, caches them and starts the game reconfiguration.
        /// The returned value is _StatusGame as it stands when the call ends. It reflects
        /// SuccessfulGameConfiguration or FailedGameConfiguration only if that chain has already
        /// run; otherwise the outcome arrives later through the events. Exceptions are caught here
        /// and never reach the public overload.
        /// </summary>
        private ConnectionStatus ConnectGame(GameConfig gameConfig, DradeNor.Motions.GameMotionConfig motionConfig)
        {
            try
            {
                gameConfig.Key = key;
                motionConfig.Key = key;
                motionConfig.Profile = key;

                gameConfig.DecoderScriptPath = gameConfig.DecoderScript;

                // cache
                configuration.GameConfigs[key] = gameConfig;
                configuration.GameMotionConfigs[key] = motionConfig;

                // A profile stored earlier by ApplyProfile is kept; only when no profile exists
                // for the key is MotionProfile.Default used.
                if (!configuration.MotionProfiles.ContainsKey(key))
                {
                    configuration.MotionProfiles[key] = MotionProfile.Default;
                }

                game.ChangeConfiguration(gameConfig)
                    .Then(SuccessfulGameConfiguration)
                    .OnFail(FailedGameConfiguration);
            }
            catch (Exception exception)
            {
                _StatusGame = ConnectionStatus.Error;
                var args = new ConnectionEventArgs() { ErrorMessage = Report.CombinedMessage(CriticalReport.Single(exception), "") };
                Logger.QuickLog(args.ErrorMessage);
                GameFailure?.Invoke(this, args);
            }

            return _StatusGame;
        }

        /// <summary>
        /// Both configs are read from the same directory, using the file names from FileSystem. If
        /// either read throws, the game status becomes Error and GameFailure is raised. The result
        /// is whatever the private overload left in _StatusGame.
        /// </summary>
        public ConnectionStatus ConnectGame(String gameConfigDirectory)
        {
            try
            {
                var gameConfig = Support.LoadConfig<GameConfig>(gameConfigDirectory, FileSystem.GameConfigFileName, key);
                var motionConfig = Support.LoadConfig<GameMotionConfig>(gameConfigDirectory, FileSystem.GameMotionConfigFileName, key);
                ConnectGame(gameConfig, motionConfig);
            }
            catch (Exception exception)
            {
                _StatusGame = ConnectionStatus.Error;
                var reports = CriticalReport.Single(exception);
                var args = new ConnectionEventArgs() { ErrorMessage = Report.CombinedMessage(reports, "") };
                Logger.QuickLog(args.ErrorMessage);
                GameFailure?.Invoke(this, args);
            }

            return _StatusGame;
        }
         
        #region ApplyProfile
        /// <summary>
        /// The profile is cached even when platform is null, so a later ConnectGame keeps it. This
        /// overload returns InitializedOnly on every path.
        /// </summary>
        private ConnectionStatus ApplyProfile(MotionProfile motionProfile)
        {
            configuration.MotionProfiles[key] = motionProfile;
            if (platform != null)
            {
                platform.SelectMotionProfile(motionProfile);
            }

            return ConnectionStatus.InitializedOnly;
        }

        /// <summary>
        /// A load or apply error raises MotionProfileFailure and returns Error; neither status
        /// field is changed.
        /// </summary>
        public ConnectionStatus ApplyProfile(String motionProfilePath)
        {
            try
            {
                var motionProfile = Support.LoadConfig<MotionProfile>(motionProfilePath, key);
                return ApplyProfile(motionProfile);
            }
            catch (Exception exception)
            {
                var reports = CriticalReport.Single(exception);
                var args = new ConnectionEventArgs() { ErrorMessage = Report.CombinedMessage(reports, "") };
                Logger.QuickLog(args.ErrorMessage);
                MotionProfileFailure?.Invoke(this, args);
            }

            return ConnectionStatus.Error;
        }

        #endregion

        /// <summary>
        /// Lists names in the dictionary's enumeration order. The list is empty after
        /// TerminatePlatform, because only the constructor loads the configs.
        /// </summary>
        public List<string> GetAvailablePlatforms()
        {
            var availablePlatforms = new List<string>();

            foreach (var configPair in configuration.PlatformConfigs)
            {
                availablePlatforms.Add(configPair.Value.Name);
            }
            return availablePlatforms;
        }

        /// <summary>
        /// IsDetected is queried by the config key, not by the name; the names of the detected
        /// platforms are returned.
        /// </summary>
        public List<string> GetDetectedPlatforms()
        {
            var detectedPlatforms = new List<string>();

            foreach (var configPair in configuration.PlatformConfigs)
            {
                if (platform.IsDetected(configPair.Key))
                {
                    detectedPlatforms.Add(configPair.Value.Name);
                }
            }
            return detectedPlatforms;
        }

        /// <summary>
        /// Enables every configured platform. The status stays InitializedOnly until
        /// OnPlatformConnected sets Connected. With no configs loaded, nothing is enabled but
        /// InitializedOnly is still returned.
        /// </summary>
        public ConnectionStatus ConnectAnyPlatform()
        {
            _StatusPlatform = ConnectionStatus.InitializedOnly;

            EnableAllPlatforms();

            return _StatusPlatform;
        }

        /// <summary>
        /// Disabling all platforms first leaves only the chosen one enabled. Names are matched with
        /// string.Equals, which is exact and case-sensitive, and the first match wins. An unknown
        /// name throws into the catch below, which sets Error and raises PlatformFailure with every
        /// platform left disabled.
        /// </summary>
        public ConnectionStatus ConnectPlatform(string platformName)
        {
            try
            {
                DisableAllPlatforms();

                string uuid = null;
                foreach (var configPair in configuration.PlatformConfigs)
                {
                    if (configPair.Value.Name.Equals(platformName))
                    {
                        uuid = configPair.Key;
                        break;
                    }
                }
                if (uuid == null)
                {
                    var msg = String.Format("Platform '{0}' does not exist", platformName);
                    throw new ArgumentException(msg, "platformName");
                }

                platform.EnablePlatform(uuid);
                _StatusPlatform = ConnectionStatus.InitializedOnly;
            }
            catch (Exception exception)
            {
                _StatusPlatform = ConnectionStatus.Error;
                var reports = CriticalReport.Single(exception);
                var args = new ConnectionEventArgs() { ErrorMessage = Report.CombinedMessage(reports, "") };
                Logger.QuickLog(args.ErrorMessage);
                PlatformFailure?.Invoke(this, args);
            }

            return _StatusPlatform;
        }

        /// <summary>
        /// When platform is null this returns Error without raising any event.
        /// </summary>
        private ConnectionStatus ApplyPlatformMotionLimits(MotionRanges rangesLimits)
        {
            if (this.platform != null)
            {
                this.platform.ChangeMotionRanges(rangesLimits);
                return ConnectionStatus.InitializedOnly;
            }
            return ConnectionStatus.Error;
        }

        /// <summary>
        /// As with ApplyProfile, a load or apply error raises PlatformMotionLimitsFailure and
        /// returns Error, and the status fields stay unchanged.
        /// </summary>
        public ConnectionStatus ApplyPlatformMotionLimits(String rangesLimitsPath)
        {
            try
            {
                var rangesLimits = Support.LoadConfig<MotionRanges>(rangesLimitsPath, this.key);
                return ApplyPlatformMotionLimits(rangesLimits);
            }
            catch (Exception exception)
            {
                var reports = CriticalReport.Single(exception);
                var args = new ConnectionEventArgs()
                {
                    ErrorMessage = Report.CombinedMessage(reports, "")
                };
                Logger.QuickLog(args.ErrorMessage);
                this.PlatformMotionLimitsFailure?.Invoke(this, args);
            }

            return ConnectionStatus.Error;
        }

        /// <summary>
        /// Clears the cached game and motion configs but keeps MotionProfiles, so the next
        /// ConnectGame reuses the last applied profile.
        /// </summary>
        public void TerminateGame()
        {
            _StatusGame = ConnectionStatus.Down;
            game.Disconnect();
            configuration.GameConfigs.Clear();
            configuration.GameMotionConfigs.Clear();
        }

        /// <summary>
        /// After this call PlatformConfigs is empty, so GetAvailablePlatforms, ConnectPlatform and
        /// ConnectAnyPlatform find no platforms until a new RiderConnection is built.
        /// PlatformUiConfigs is left as is.
        /// </summary>
        public void TerminatePlatform()
        {
            _StatusPlatform = ConnectionStatus.Down;

            platform.Disconnect();
            configuration.DeviceConfigs.Clear();
            configuration.PlatformConfigs.Clear();
            configuration.PlatformInitConfigs.Clear();
        }

        private void SuccessfulGameConfiguration()
        {
            _StatusGame = ConnectionStatus.InitializedOnly;
        }

        /// <summary>
        /// A rejected configuration sets Error, while OnGameFailure sets Failed, so callers can
        /// tell the two apart.
        /// </summary>
        private void FailedGameConfiguration(IEnumerable<Report> rs)
        {
            _StatusGame = ConnectionStatus.Error;
            var args = new ConnectionEventArgs() { ErrorMessage = Report.CombinedMessage(rs, "") };
            GameFailure?.Invoke(this, args);
        }

        private void DisableAllPlatforms()
        {
            foreach (var configPair in configuration.PlatformConfigs)
            {
                platform.DisablePlatform(configPair.Key);
            }
        }

        private void EnableAllPlatforms()
        {
            foreach (var configPair in configuration.PlatformConfigs)
            {
                platform.EnablePlatform(configPair.Key);
            }
        }

        private ConnectionEventArgs PrepareEventsArgs(IEnumerable<Report> rs)
        {
            return new ConnectionEventArgs() { ErrorMessage = Report.CombinedMessage(rs, "") };
        }

        /// <summary>
        /// A platform disconnect drops back to InitializedOnly, not Down; only TerminatePlatform
        /// sets Down.
        /// </summary>
        private void OnPlatformConnected(object sender, PlatformEventArgs e)
        {
            _StatusPlatform = ConnectionStatus.Connected;
            var args = PrepareEventsArgs(null);
            PlatformConnected?.Invoke(this, args);
        }

        private void OnPlatformDisconnected(object sender, PlatformEventArgs e)
        {
            _StatusPlatform = ConnectionStatus.InitializedOnly;
            var args = PrepareEventsArgs(null);
            PlatformDisconnected?.Invoke(this, args);
        }

        private void OnPlatformConfigurationFailure(object sender, PlatformEventArgs e)
        {
            _StatusPlatform = ConnectionStatus.Error;
            var args = PrepareEventsArgs(e.Reports);
            PlatformFailure?.Invoke(this, args);
        }

        private void OnGameConnected(object sender, EventArgs e)
        {
            _StatusGame = ConnectionStatus.Connected;
            var args = PrepareEventsArgs(null);
            GameConnected?.Invoke(this, args);
        }

        private void OnGameDisconnected(object sender, EventArgs e)
        {
            _StatusGame = ConnectionStatus.InitializedOnly;
            var args = PrepareEventsArgs(null);
            GameDisconnected?.Invoke(this, args);
        }

        private void OnGameFailure(object sender, ReportsEventArgs e)
        {
            _StatusGame = ConnectionStatus.Failed;
            var args = PrepareEventsArgs(e.Reports);
            GameFailure?.Invoke(this, args);
        }
    }
}
