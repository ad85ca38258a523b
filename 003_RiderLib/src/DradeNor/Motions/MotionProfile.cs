/*
 * Default builds a new instance on each read, never a shared one.
 */
namespace DradeNor.Motions
{
    public class MotionProfile
    {
        public static MotionProfile Default
        {
            get { return new MotionProfile(); }
        }
    }
}
