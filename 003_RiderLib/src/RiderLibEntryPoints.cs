/*
 * Exposes RiderConnection to native callers through UnmanagedCallersOnly functions. Create stores
 * a new connection in RiderConnections under an integer handle. It also subscribes a
 * ManagedEventHandlers, built from the caller's table and that handle, to each of the connection's
 * events. Destroy removes and disposes the connection. Every other entry point looks the handle up
 * first. Call turns a ConnectionStatus into an int, and WriteLines copies a newline-joined list of
 * names into a caller buffer. The Terminate functions do nothing for an unknown handle. Incoming
 * strings are copied into managed strings before they are used.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DradeNor.RiderLib;

/// <summary>
/// The C entry points of RiderLib. Connections are known to the caller by the handle Create
/// returns; strings are NUL-terminated UTF-16 and statuses are returned as int. An unknown handle
/// answers (int)ConnectionStatus.Error.
/// </summary>
public static unsafe class RiderLibEntryPoints
{
    [UnmanagedCallersOnly(EntryPoint = "RiderLib_Create")]
    public static int Create(EventHandlers* handlers)
    {
        var connection = new RiderConnection();
        // Post-increment: this caller gets the counter's current value, and the next Create gets
        // the value after it.
        int handle = RiderConnections.next++;
        RiderConnections.get()[handle] = connection;

        // The wrapper keeps the handle so each callback can pass it back. Because the connection's
        // events hold the wrapper's methods, the wrapper stays reachable as long as the connection
        // does.
        var managed = new ManagedEventHandlers(handlers, handle);
        connection.GameConnected += managed.GameConnected;
        connection.GameDisconnected += managed.GameDisconnected;
        connection.GameFailure += managed.GameFailure;
        connection.PlatformConnected += managed.PlatformConnected;
        connection.PlatformDisconnected += managed.PlatformDisconnected;
        connection.PlatformFailure += managed.PlatformFailure;
        connection.MotionProfileFailure += managed.MotionProfileFailure;
        connection.PlatformMotionLimitsFailure += managed.PlatformMotionLimitsFailure;
        return handle;
    }

    [UnmanagedCallersOnly(EntryPoint = "RiderLib_Destroy")]
    public static void Destroy(int handle)
    {
        // Remove with an out value takes the connection out and returns it in one step. A handle
        // that is unknown or already destroyed is therefore ignored, and each connection is
        // disposed only once.
        if (RiderConnections.get().Remove(handle, out RiderConnection connection))
        {
            connection.Dispose();
        }
    }

    [UnmanagedCallersOnly(EntryPoint = "RiderLib_SetLogFile")]
    public static void SetLogFile(ushort* path)
    {
        // new string(char*) copies the characters up to the first NUL, so the caller's buffer need
        // not outlive the call.
        RiderConnection.SetLogFile(new string((char*)path));
    }

    [UnmanagedCallersOnly(EntryPoint = "RiderLib_SetGameTrafficLogFile")]
    public static void SetGameTrafficLogFile(ushort* path)
    {
        RiderConnection.SetGameTrafficLogFile(new string((char*)path));
    }

    [UnmanagedCallersOnly(EntryPoint = "RiderLib_SetGameControllerLogFile")]
    public static void SetGameControllerLogFile(ushort* path)
    {
        RiderConnection.SetGameControllerLogFile(new string((char*)path));
    }

    [UnmanagedCallersOnly(EntryPoint = "RiderLib_GetStatusGame")]
    public static int GetStatusGame(int handle)
    {
        return Call(handle, c => c.StatusGame);
    }

    [UnmanagedCallersOnly(EntryPoint = "RiderLib_GetStatusPlatform")]
    public static int GetStatusPlatform(int handle)
    {
        return Call(handle, c => c.StatusPlatform);
    }

    [UnmanagedCallersOnly(EntryPoint = "RiderLib_ConnectGame")]
    public static int ConnectGame(int handle, ushort* gameConfigDirectory)
    {
        string directory = new string((char*)gameConfigDirectory);
        return Call(handle, c => c.ConnectGame(directory));
    }

    [UnmanagedCallersOnly(EntryPoint = "RiderLib_ApplyProfile")]
    public static int ApplyProfile(int handle, ushort* motionProfilePath)
    {
        string path = new string((char*)motionProfilePath);
        return Call(handle, c => c.ApplyProfile(path));
    }

    [UnmanagedCallersOnly(EntryPoint = "RiderLib_GetAvailablePlatforms")]
    public static int GetAvailablePlatforms(int handle, ushort* buffer, int capacity)
    {
        return WriteLines(handle, c => c.GetAvailablePlatforms(), buffer, capacity);
    }

    [UnmanagedCallersOnly(EntryPoint = "RiderLib_GetDetectedPlatforms")]
    public static int GetDetectedPlatforms(int handle, ushort* buffer, int capacity)
    {
        return WriteLines(handle, c => c.GetDetectedPlatforms(), buffer, capacity);
    }

    [UnmanagedCallersOnly(EntryPoint = "RiderLib_ConnectAnyPlatform")]
    public static int ConnectAnyPlatform(int handle)
    {
        return Call(handle, c => c.ConnectAnyPlatform());
    }

    [UnmanagedCallersOnly(EntryPoint = "RiderLib_ConnectPlatform")]
    public static int ConnectPlatform(int handle, ushort* platformName)
    {
        string name = new string((char*)platformName);
        return Call(handle, c => c.ConnectPlatform(name));
    }

    [UnmanagedCallersOnly(EntryPoint = "RiderLib_ApplyPlatformMotionLimits")]
    public static int ApplyPlatformMotionLimits(int handle, ushort* rangesLimitsPath)
    {
        string path = new string((char*)rangesLimitsPath);
        return Call(handle, c => c.ApplyPlatformMotionLimits(path));
    }

    [UnmanagedCallersOnly(EntryPoint = "RiderLib_TerminateGame")]
    public static void TerminateGame(int handle)
    {
        if (RiderConnections.get().TryGetValue(handle, out RiderConnection connection))
        {
            connection.TerminateGame();
        }
    }

    [UnmanagedCallersOnly(EntryPoint = "RiderLib_TerminatePlatform")]
    public static void TerminatePlatform(int handle)
    {
        if (RiderConnections.get().TryGetValue(handle, out RiderConnection connection))
        {
            connection.TerminatePlatform();
        }
    }

    private static int Call(int handle, Func<RiderConnection, ConnectionStatus> call)
    {
        if (!RiderConnections.get().TryGetValue(handle, out RiderConnection connection))
        {
            // The same Error value answers both an unknown handle and a connection whose own
            // status is Error.
            return (int)ConnectionStatus.Error;
        }
        return (int)call(connection);
    }

    /// <summary>
    /// Writes the names, one a line, with a closing NUL into the buffer when they fit, and returns
    /// the length they need, the NUL included.
    /// </summary>
    private static int WriteLines(int handle, Func<RiderConnection, List<string>> names, ushort* buffer, int capacity)
    {
        if (!RiderConnections.get().TryGetValue(handle, out RiderConnection connection))
        {
            // An unknown handle returns (int)ConnectionStatus.Error, which is 3, in place of a
            // length, and the buffer is left untouched.
            return (int)ConnectionStatus.Error;
        }
        string text = string.Join("\n", names(connection));
        // Example: the names A and BC join to "A\nBC", length 4, so 5 slots are needed with the
        // NUL. A capacity of 4 writes nothing and returns 5; a capacity of 5 or more writes and
        // returns 5. An empty list gives "", writes only the NUL when capacity is at least 1, and
        // returns 1.
        if (text.Length + 1 <= capacity)
        {
            // Only text.Length characters are copied to the start of the buffer; capacity just
            // bounds the span, and the check above guarantees room for the NUL after them.
            text.AsSpan().CopyTo(new Span<char>(buffer, capacity));
            buffer[text.Length] = 0;
        }
        return text.Length + 1;
    }
}
