namespace DradeNor.RiderLib
{
    /// <summary>
    /// A native caller's callback table: one pointer per RiderConnection event, in the order the
    /// events are declared. Each gets the connection's handle and its ErrorMessage as a
    /// NUL-terminated UTF-16 string; a null pointer means no callback.
    /// </summary>
    public unsafe struct EventHandlers
    {
        public delegate* unmanaged<int, ushort*, void> GameConnected;
        public delegate* unmanaged<int, ushort*, void> GameDisconnected;
        public delegate* unmanaged<int, ushort*, void> GameFailure;
        public delegate* unmanaged<int, ushort*, void> PlatformConnected;
        public delegate* unmanaged<int, ushort*, void> PlatformDisconnected;
        public delegate* unmanaged<int, ushort*, void> PlatformFailure;
        public delegate* unmanaged<int, ushort*, void> MotionProfileFailure;
        public delegate* unmanaged<int, ushort*, void> PlatformMotionLimitsFailure;
    }
}
