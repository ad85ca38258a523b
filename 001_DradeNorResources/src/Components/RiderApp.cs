/*
 * Reports a fixed name and the version of the assembly this class is compiled into.
 */
using System;

namespace DradeNor.Resources.Components
{
    static class RiderApp
    {
        public static string Name { get { return "Rider"; } }
        public static Version Version { get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version; } }
    }
}
