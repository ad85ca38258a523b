// Stand-in for the motion engine's command center: the factory setup, the controller supervisor
// and the controller endpoint's log tag. The devices themselves are not rebuilt here.
namespace DradeNor.CommandCenter
{
    public static class SetupFactories
    {
        /// <summary>
        /// The engine registers its default device factories here; the stand-in has none.
        /// </summary>
        public static void Default()
        {
        }
    }

    public class ControllerSupervisor
    {
    }

    public class ControllerEndpoint
    {
        /// <summary>
        /// Log tag of the commands sent to the platform devices.
        /// </summary>
        public class DeviceCommunicationLogger
        {
        }
    }
}
