/*
 * Starts a single-instance WPF application whose DradeNor assemblies are loaded from a native
 * module container instead of from disk. A named mutex turns away a second instance. An assembly
 * resolver pulls two-part DradeNor names out of the container as raw bytes through LoadAssembly. A
 * container file next to the executable is passed to the native loader before base startup runs.
 * An init window is shown meanwhile, and a 100 ms timer hands MainWindow over to the first other
 * window that appears.
 */
using DradeNor.Resources;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using DradeNor.Rider;

namespace RiderApp
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        [DllImport("DradeNor.Loader.dll")]
        static extern unsafe ushort* DradeNor_InitModules(ushort* containerPath);

        [DllImport("DradeNor.Loader.dll")]
        static extern unsafe ushort* DradeNor_GetModule(ushort* moduleName, int* sizeOut, byte** dataOut);

        /// <summary>
        /// Created with initial ownership when the class is first used. A second process that opens
        /// the existing name does not get ownership, so its zero-timeout wait in OnStartup fails.
        /// The static field keeps the mutex alive for the process lifetime.
        /// </summary>
        static Mutex preventMultiApps = new Mutex(true, "DradeNor.Rider.Mutex");

        protected override unsafe void OnStartup(StartupEventArgs e)
        {
            try
            {
                if (!preventMultiApps.WaitOne(TimeSpan.Zero, true))
                {
                    MessageBox.Show("Rider is already running.", "Rider", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    Shutdown(1);
                    return;
                }

                AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
                {
                    AssemblyName assemblyName = new AssemblyName(args.Name);
                    // Only two-part names such as "DradeNor.X" are served from the container. Any
                    // other name returns null so the runtime keeps probing the usual way.
                    if (assemblyName.Name.StartsWith("DradeNor") && assemblyName.Name.Split('.').Length == 2)
                    {
                        // Null means the container lacks the module and shutdown has begun.
                        byte[] raw = LoadAssembly(assemblyName.Name);
                        return raw == null ? null : Assembly.Load(raw);
                    }
                    return null;
                };

                string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string carrierPath = Path.Combine(dir, "DradeNor.RiderApp.dll");

                if (!File.Exists(carrierPath))
                {
                    MessageBox.Show("Critical error occured. Missing file " + carrierPath + ". Please reinstall application.");
                }

                InitWindow initWin = new InitWindow();
                initWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                initWin.Show();
                initWin.Closed += InitWin_Closed;
                // The timer fires on a thread-pool thread, so each check is marshalled to the
                // dispatcher, where Windows can be read.
                System.Timers.Timer timer = new System.Timers.Timer();
                timer.Elapsed += (ts, te) =>
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // A count above one means a window besides the init window has opened.
                        // Closed is unhooked first, so closing the init window hands over instead
                        // of calling Shutdown(0). If several windows are open, the last one
                        // enumerated becomes MainWindow.
                        if (Windows.Count > 1)
                        {
                            timer.Stop();
                            initWin.Closed -= InitWin_Closed;
                            foreach (Window w in Windows)
                            {
                                if (w != initWin)
                                {
                                    this.MainWindow = w;
                                }
                            }
                            initWin.Close();
                        }
                    }));
                };
                timer.Interval = 100;
                timer.AutoReset = true;
                timer.Start();

                // The path goes to the loader as a null-terminated UTF-16 buffer in unmanaged
                // memory, which is freed as soon as the call returns.
                IntPtr carrierPtr = Marshal.StringToHGlobalUni(carrierPath);
                ushort* error = DradeNor_InitModules((ushort*)carrierPtr);
                Marshal.FreeHGlobal(carrierPtr);

                // A null result means success. Any other pointer is read as a UTF-16 error text,
                // and startup stops with exit code 1.
                if (error != null)
                {
                    string msg = Marshal.PtrToStringUni((IntPtr)error);
                    MessageBox.Show(msg);
                    this.Shutdown(1);
                    return;
                }

                // Startup continues only after the container is initialised, so the DradeNor
                // assemblies can be resolved.
                base.OnStartup(e);
                FileSystem.AppDir = dir;

                AppDomain.CurrentDomain.UnhandledException += (s, ex) =>
                {
                    MessageBox.Show("Critical error occured. Details: " + ex.ExceptionObject.ToString());
                };

                Application.Current.DispatcherUnhandledException += (s, ex) =>
                {
                    MessageBox.Show("Critical error occured on GUI thread. Details: " + ex.Exception.ToString());
                };

                // The init window stays open but hidden. If it is closed before another window
                // appears, its Closed handler still ends the app with code 0.
                initWin.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                // Any exception raised during startup, including one from the mutex wait, is shown
                // and ends the app with exit code 1.
                MessageBox.Show(ex.Message + "\n" + ex.ToString());
                Shutdown(1);
            }
        }

        /// <summary>
        /// Attached only until the timer finds another window and detaches it.
        /// </summary>
        private void InitWin_Closed(object sender, EventArgs e)
        {
            Shutdown(0);
        }

        private unsafe byte[] LoadAssembly(string name)
        {
            IntPtr namePtr = Marshal.StringToHGlobalUni(name);
            int aSize;
            byte* aData;
            // The pointer returned by this call is not read; success is judged only by the size
            // written to aSize.
            DradeNor_GetModule((ushort*)namePtr, &aSize, &aData);
            Marshal.FreeHGlobal(namePtr);
            if (aSize == 0)
            {
                MessageBox.Show("Critical error occured. Cannot load module " + name + ". Please reinstall application.");
                // Modules may be resolved on any thread, and Shutdown belongs to the UI thread.
                Dispatcher.BeginInvoke(new Action(() => Shutdown(1)));
            }
            else
            {
                byte[] aRaw = new byte[aSize];
                // Copies the native bytes into a managed array of exactly aSize bytes, which the
                // resolver then passes to Assembly.Load.
                Marshal.Copy((IntPtr)aData, aRaw, 0, aSize);
                return aRaw;
            }
            return null;
        }
    }
}
