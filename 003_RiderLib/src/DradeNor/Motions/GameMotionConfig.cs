/*
 * Keyed game motion configuration that names its profile as a string.
 */
namespace DradeNor.Motions
{
    public class GameMotionConfig
    {
        public string Key { get; set; }
        public string Profile { get; set; }
    }
}
