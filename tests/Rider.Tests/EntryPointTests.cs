/*
 * Drives RiderLib's exported entry points through unmanaged function pointers, as a native host
 * would. Create hands over a zeroed EventHandlers block whose two callbacks record into one shared
 * EventRecorder, and each test then works on the integer handle it gets back. The callbacks put
 * the handle into the event name, so events from different handles in the shared recorder can be
 * told apart. Each test first builds the data folder with RiderData.Create, which changes
 * FileSystem.AppDataRoot, so these tests share the AppDataRoot collection and xUnit does not run
 * them in parallel.
 */
using System.Runtime.InteropServices;
using DradeNor.Resources;
using DradeNor.RiderLib;
using Xunit;

namespace Rider.Tests
{
    /// <summary>
    /// Calls RiderLib's C entry points through function pointers, with callbacks of its own, as a
    /// native caller would.
    /// </summary>
    [Collection("AppDataRoot")]
    public unsafe class EntryPointTests
    {
        /// <summary>
        /// Static because UnmanagedCallersOnly methods must be static and can capture nothing.
        /// Events a test never waits for stay in the list for later tests.
        /// </summary>
        static readonly EventRecorder callbacks = new EventRecorder();

        [UnmanagedCallersOnly]
        static void OnPlatformConnected(int handle, ushort* message)
        {
            // The message is read as a null-terminated UTF-16 string.
            callbacks.Add(("PlatformConnected " + handle, new string((char*)message)));
        }

        [UnmanagedCallersOnly]
        static void OnGameFailure(int handle, ushort* message)
        {
            callbacks.Add(("GameFailure " + handle, new string((char*)message)));
        }

        static int Create()
        {
            // Zeroed, so handlers not set below stay null pointers.
            var handlers = (EventHandlers*)NativeMemory.AllocZeroed((nuint)sizeof(EventHandlers));
            handlers->PlatformConnected = &OnPlatformConnected;
            handlers->GameFailure = &OnGameFailure;
            delegate* unmanaged<EventHandlers*, int> create = &RiderLibEntryPoints.Create;
            return create(handlers);
        }

        [Fact]
        public void ConnectionMadeUsedAndDestroyedThroughEntryPoints()
        {
            RiderData.Create();
            int handle = Create();
            delegate* unmanaged<int, ushort*, int> connectPlatform = &RiderLibEntryPoints.ConnectPlatform;
            delegate* unmanaged<int, ushort*, int> connectGame = &RiderLibEntryPoints.ConnectGame;
            delegate* unmanaged<int, int> statusPlatform = &RiderLibEntryPoints.GetStatusPlatform;
            delegate* unmanaged<int, void> destroy = &RiderLibEntryPoints.Destroy;

            // fixed pins the string and gives a pointer to its characters, which .NET ends with a
            // null, so the entry point can read it as a C string.
            fixed (char* name = "One")
            {
                // The call answers InitializedOnly at once, and Connected follows only after the
                // callback awaited next.
                Assert.Equal((int)ConnectionStatus.InitializedOnly, connectPlatform(handle, (ushort*)name));
            }
            callbacks.WaitFor("PlatformConnected " + handle);
            Assert.Equal((int)ConnectionStatus.Connected, statusPlatform(handle));

            fixed (char* folder = FileSystem.GamePath("None"))
            {
                // Game folder None has no game config, so the call returns Error and the callback
                // reports that config's path.
                Assert.Equal((int)ConnectionStatus.Error, connectGame(handle, (ushort*)folder));
            }
            Assert.Contains(FileSystem.GameConfigPath("None"), callbacks.WaitFor("GameFailure " + handle));

            destroy(handle);
            // Once destroyed, the handle is unknown, and queries on it answer Error.
            Assert.Equal((int)ConnectionStatus.Error, statusPlatform(handle));
        }

        [Fact]
        public void PlatformListsFillTheCallersBufferAndUnknownHandlesAnswerError()
        {
            RiderData.Create();
            int handle = Create();
            delegate* unmanaged<int, ushort*, int, int> detected = &RiderLibEntryPoints.GetDetectedPlatforms;
            delegate* unmanaged<int, int> connectAny = &RiderLibEntryPoints.ConnectAnyPlatform;
            ushort* buffer = stackalloc ushort[16];

            buffer[0] = 'x';
            // The only detected platform is One, so 4 is the size its name needs with the
            // terminating null. With room for 3, nothing is written and the 'x' marker survives.
            // With 16, the whole name is copied.
            Assert.Equal(4, detected(handle, buffer, 3));
            Assert.Equal('x', buffer[0]);
            Assert.Equal(4, detected(handle, buffer, 16));
            Assert.Equal("One", new string((char*)buffer));

            // handle + 1000 names no connection.
            Assert.Equal((int)ConnectionStatus.Error, connectAny(handle + 1000));
            delegate* unmanaged<int, void> destroy = &RiderLibEntryPoints.Destroy;
            destroy(handle);
        }
    }
}
