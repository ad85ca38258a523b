namespace DradeNor.GameInterface
{
    public class GameConfig
    {
        public string Key { get; set; }
        /// <summary>
        /// File name of the decoder script under FileSystem.ScriptsDecodersPath.
        /// </summary>
        public string DecoderScript { get; set; }
        public string DecoderScriptPath { get; set; }
    }
}
