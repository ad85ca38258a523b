/*
 * A lazily created static map from int handles to RiderConnection instances; next holds the handle
 * to give out and starts at 1.
 */
using System.Collections.Generic;
using DradeNor.RiderLib;

class RiderConnections
{
    public static int next = 1;
    public static Dictionary<int, RiderConnection> get() {
        if (connections == null) {
            connections = new Dictionary<int, RiderConnection>();
        }
        return connections;
    }
    private static Dictionary<int, RiderConnection> connections;
}
