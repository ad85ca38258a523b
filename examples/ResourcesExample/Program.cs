/*
 * Prints the paths FileSystem derives, after its AppDataRoot is set to the first argument. The
 * sample keys are Platform1, Game1, Default and HMD. Then it prints what GetRelativePath makes of
 * the other two arguments.
 */
using System;
using DradeNor.Resources;

namespace ResourcesExample
{
    /// <summary>
    /// Usage: ResourcesExample DATA_FOLDER PATH_FROM PATH_TO
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            // Exactly three arguments are needed; otherwise the usage goes to stderr and the exit
            // code is 2.
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: ResourcesExample DATA_FOLDER PATH_FROM PATH_TO");
                return 2;
            }

            // Assigned before any path below is read, so every printed value is computed after the
            // root is in place.
            FileSystem.AppDataRoot = args[0];
            Console.WriteLine("Platforms:        " + FileSystem.PlatformsPath);
            Console.WriteLine("Platform config:  " + FileSystem.MotionConfigPath("Platform1"));
            Console.WriteLine("Device config:    " + FileSystem.DeviceConfigPath("Platform1"));
            Console.WriteLine("Games:            " + FileSystem.GamesPath);
            Console.WriteLine("Game config:      " + FileSystem.GameConfigPath("Game1"));
            Console.WriteLine("Motion profile:   " + FileSystem.MotionProfilePath("Default"));
            Console.WriteLine("Decoder scripts:  " + FileSystem.ScriptsDecodersPath);
            Console.WriteLine("VR calibration:   " + FileSystem.VrCalibrationFile("HMD", "Platform1"));
            Console.WriteLine("Logs:             " + FileSystem.LogsPath);
            // The two path arguments are handed over exactly as typed, with no normalization here.
            Console.WriteLine("Relative path:    " + FileSystem.GetRelativePath(args[1], args[2]));
            return 0;
        }
    }
}
