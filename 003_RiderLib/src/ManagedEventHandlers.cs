/*
 * Bridges RiderConnection events to unmanaged function pointers held in a caller-owned
 * EventHandlers struct. Each public method has the event handler signature and forwards the
 * event's ErrorMessage together with the connection handle.
 */
using DradeNor.RiderLib;

class ManagedEventHandlers
{
    /// <summary>
    /// Only the pointer is stored, so the struct must stay valid for as long as these handlers are
    /// subscribed.
    /// </summary>
    private unsafe EventHandlers* callbacks;
    private int handle;

    public unsafe ManagedEventHandlers(EventHandlers* cbs, int h)
    {
        callbacks = cbs;
        handle = h;
    }

    public unsafe void GameConnected(object sender, ConnectionEventArgs e)
    {
        Invoke(callbacks->GameConnected, e);
    }

    public unsafe void GameDisconnected(object sender, ConnectionEventArgs e)
    {
        Invoke(callbacks->GameDisconnected, e);
    }

    public unsafe void GameFailure(object sender, ConnectionEventArgs e)
    {
        Invoke(callbacks->GameFailure, e);
    }

    public unsafe void PlatformConnected(object sender, ConnectionEventArgs e)
    {
        Invoke(callbacks->PlatformConnected, e);
    }

    public unsafe void PlatformDisconnected(object sender, ConnectionEventArgs e)
    {
        Invoke(callbacks->PlatformDisconnected, e);
    }

    public unsafe void PlatformFailure(object sender, ConnectionEventArgs e)
    {
        Invoke(callbacks->PlatformFailure, e);
    }

    public unsafe void MotionProfileFailure(object sender, ConnectionEventArgs e)
    {
        Invoke(callbacks->MotionProfileFailure, e);
    }

    public unsafe void PlatformMotionLimitsFailure(object sender, ConnectionEventArgs e)
    {
        Invoke(callbacks->PlatformMotionLimitsFailure, e);
    }

    /// <summary>
    /// A null entry in the struct is skipped. The message stays pinned only for the duration of the
    /// call, so the callee must copy the UTF-16 text before returning. A null ErrorMessage is
    /// passed as a null pointer.
    /// </summary>
    private unsafe void Invoke(delegate* unmanaged<int, ushort*, void> callback, ConnectionEventArgs e)
    {
        if (callback != null)
        {
            fixed (char* message = e.ErrorMessage)
            {
                callback(handle, (ushort*)message);
            }
        }
    }
}
