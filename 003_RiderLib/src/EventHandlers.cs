namespace DradeNor.RiderLib
{
    public unsafe struct EventHandlers
    {
    }
}
