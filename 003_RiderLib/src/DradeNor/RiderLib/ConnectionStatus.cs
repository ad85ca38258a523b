/*
 * Connection states; the C entry points return them as int, from Down as 0 to Failed as 4.
 */
namespace DradeNor.RiderLib
{
    public enum ConnectionStatus
    {
        Down,
        InitializedOnly,
        Connected,
        Error,
        Failed
    }
}
