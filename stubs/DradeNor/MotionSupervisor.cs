// Stand-in for the motion engine's supervisor: it keeps the profile and ranges handed to it.
using DradeNor.CommandCenter;
using DradeNor.GameInterface;
using DradeNor.Motions.Features;

namespace DradeNor.Motions
{
    public class MotionSupervisor
    {
        public MotionSupervisor(ControllerSupervisor controller, GameSupervisor game)
        {
        }

        public MotionProfile Profile { get; set; }
        public MotionRanges Ranges { get; set; }
    }
}
