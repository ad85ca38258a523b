// Stand-in for the game connection: it checks a game configuration on a worker thread, then stands
// in for the game by connecting when the configured decoder script exists. No game is talked to.
using System;
using System.IO;
using System.Threading.Tasks;
using DradeNor.Common;
using DradeNor.Resources;

namespace DradeNor.GameInterface
{
    /// <summary>
    /// Log tag of the game traffic.
    /// </summary>
    public class GameDataLogger
    {
    }

    public class GameSupervisor
    {
        /// <summary>
        /// How long the stand-in game takes to answer after its configuration has settled.
        /// </summary>
        private const int GameAnswerMilliseconds = 100;

        private bool connected;

        public event EventHandler GameConnected;
        public event EventHandler GameFinished;
        public event EventHandler<ReportsEventArgs> GameConnectionFailed;

        public Promise ChangeConfiguration(GameConfig config)
        {
            var promise = new Promise();
            Task.Run(async () =>
            {
                Logger.Log<GameDataLogger>("Configure game " + config.Key + " with decoder script '" + config.DecoderScriptPath + "'");
                if (string.IsNullOrEmpty(config.DecoderScriptPath))
                {
                    Logger.Log<GameDataLogger>("Configuration refused: no decoder script");
                    promise.Reject(new[] { new Report("The game configuration names no decoder script") });
                    return;
                }
                promise.Resolve();

                await Task.Delay(GameAnswerMilliseconds);
                string script = Path.Combine(FileSystem.ScriptsDecodersPath, config.DecoderScriptPath);
                if (File.Exists(script))
                {
                    connected = true;
                    Logger.Log<GameDataLogger>("Game connected through " + script);
                    GameConnected?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    Logger.Log<GameDataLogger>("Game connection failed: missing " + script);
                    GameConnectionFailed?.Invoke(this, new ReportsEventArgs() { Reports = new[] { new Report("Decoder script not found: " + script) } });
                }
            });
            return promise;
        }

        public void Disconnect()
        {
            Logger.Log<GameDataLogger>("Disconnect game");
            if (connected)
            {
                connected = false;
                GameFinished?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
