// Stand-in for the native IIR filter library's types that DigitalFiltering points at. Only the
// pointer types the wrappers use; the memory behind them is laid out by Module1 (Module1.cs).
namespace Dsp
{
    public struct ButterworthLowPassNative { }
    public struct ButterworthHighPassNative { }
    public struct ButterworthBandPassNative { }
    public struct BesselLowPassNative { }
    public struct BesselHighPassNative { }
    public struct BesselBandPassNative { }
    public struct ChebyshevILowPassNative { }
    public struct ChebyshevIHighPassNative { }
    public struct ChebyshevIBandPassNative { }
    public struct ChebyshevIILowPassNative { }
    public struct ChebyshevIIHighPassNative { }
    public struct ChebyshevIIBandPassNative { }
    public struct EllipticLowPassNative { }

    /// <summary>State block of a low- or high-pass filter: 80 bytes.</summary>
    public struct FilterResetState { }
    /// <summary>State block of a band-pass filter: 144 bytes.</summary>
    public struct FilterResetStateWide { }

    namespace Butterworth
    {
        public struct LowPassBase { }
        public struct HighPassBase { }
        public struct BandPassBase { }
    }

    namespace Bessel
    {
        public struct LowPassBase { }
        public struct HighPassBase { }
        public struct BandPassBase { }
    }

    namespace ChebyshevI
    {
        public struct LowPassBase { }
        public struct HighPassBase { }
        public struct BandPassBase { }
    }

    namespace ChebyshevII
    {
        public struct LowPassBase { }
        public struct HighPassBase { }
        public struct BandPassBase { }
    }

    namespace Elliptic
    {
        public struct LowPassBase { }
    }
}
