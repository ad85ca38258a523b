using System.Runtime.CompilerServices;
using DradeNor.RiderLib;
using System.Xml.Serialization;

/// <summary>
/// Pairs an unmanaged pointer to a callback table with an integer handle.
/// </summary>
class ManagedEventHandlers
{
    private unsafe EventHandlers* callbacks;
    private int handle;

    public unsafe ManagedEventHandlers(EventHandlers* cbs, int h)
    {
        callbacks = cbs;
        handle = h;
    }
}
