// Stand-in for the native half of the IIR filter library (its allocation, design setups, reset,
// sample processing and frequency response). The designs are handed on to NWaves; the results are
// written into the memory layout the DigitalFiltering wrappers read:
//   int section count at byte 0; from the section offset (88 Butterworth and Bessel, 96 Chebyshev,
//   12160 Elliptic) 48 bytes a section: a0 (the gain), a1, a2, b1, b2, b0, all but a0 divided by a0;
//   a state block (80 bytes low/high-pass, 144 band-pass): a 16-byte head, then w1 and w2 of each
//   section for the direct form II.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NWaves.Filters.Base;
using NWaves.Filters.Fda;
using NumComplex = System.Numerics.Complex;

internal static unsafe class Module1
{
    private const int MaxOrder = 8;
    private const int StateHead = 16;

    public static void* @new(uint size)
    {
        return NativeMemory.AllocZeroed(size);
    }

    public static void delete(void* native, uint size)
    {
        NativeMemory.Free(native);
    }

    public static void reset(Dsp.FilterResetState* state)
    {
        NativeMemory.Clear(state, 80);
    }

    public static void resetWide(Dsp.FilterResetStateWide* state)
    {
        NativeMemory.Clear(state, 144);
    }

    // Butterworth: f1 sample rate, f2 cutoff or centre, f3 band width.
    public static void butterworthLowPass(Dsp.Butterworth.LowPassBase* native, int order, double f1, double f2)
    {
        CheckOrder(order);
        Write(native, 88, new NWaves.Filters.Butterworth.LowPassFilter(f2 / f1, order).Tf, 0, 1);
    }

    public static void butterworthHighPass(Dsp.Butterworth.HighPassBase* native, int order, double f1, double f2)
    {
        CheckOrder(order);
        Write(native, 88, new NWaves.Filters.Butterworth.HighPassFilter(f2 / f1, order).Tf, 0.5, 1);
    }

    public static void butterworthBandPass(Dsp.Butterworth.BandPassBase* native, int order, double f1, double f2, double f3)
    {
        CheckOrder(order);
        Write(native, 88, new NWaves.Filters.Butterworth.BandPassFilter(Low(f1, f2, f3), High(f1, f2, f3), order).Tf, Centre(f1, f2, f3), 1);
    }

    // Bessel, with the Butterworth's figures.
    public static void besselLowPass(Dsp.Bessel.LowPassBase* native, int order, double f1, double f2)
    {
        CheckOrder(order);
        Write(native, 88, new NWaves.Filters.Bessel.LowPassFilter(f2 / f1, order).Tf, 0, 1);
    }

    public static void besselHighPass(Dsp.Bessel.HighPassBase* native, int order, double f1, double f2)
    {
        CheckOrder(order);
        Write(native, 88, new NWaves.Filters.Bessel.HighPassFilter(f2 / f1, order).Tf, 0.5, 1);
    }

    public static void besselBandPass(Dsp.Bessel.BandPassBase* native, int order, double f1, double f2, double f3)
    {
        CheckOrder(order);
        Write(native, 88, new NWaves.Filters.Bessel.BandPassFilter(Low(f1, f2, f3), High(f1, f2, f3), order).Tf, Centre(f1, f2, f3), 1);
    }

    // Chebyshev I: rippleDB is the pass-band ripple; an even order starts the pass band at its bottom.
    public static void chebyshevILowPass(Dsp.ChebyshevI.LowPassBase* native, int order, double rippleDB, double f1, double f2)
    {
        CheckOrder(order);
        Write(native, 96, new NWaves.Filters.ChebyshevI.LowPassFilter(f2 / f1, order, rippleDB).Tf, 0, RippleGain(order, rippleDB));
    }

    public static void chebyshevIHighPass(Dsp.ChebyshevI.HighPassBase* native, int order, double rippleDB, double f1, double f2)
    {
        CheckOrder(order);
        Write(native, 96, new NWaves.Filters.ChebyshevI.HighPassFilter(f2 / f1, order, rippleDB).Tf, 0.5, RippleGain(order, rippleDB));
    }

    public static void chebyshevIBandPass(Dsp.ChebyshevI.BandPassBase* native, int order, double rippleDB, double f1, double f2, double f3)
    {
        CheckOrder(order);
        Write(native, 96, new NWaves.Filters.ChebyshevI.BandPassFilter(Low(f1, f2, f3), High(f1, f2, f3), order, rippleDB).Tf, Centre(f1, f2, f3), RippleGain(order, rippleDB));
    }

    // Chebyshev II: rippleDB is the stop-band attenuation, reached at the cutoff (band edges).
    // NWaves' own Chebyshev II is wrong, so its analogue prototype is made here.
    public static void chebyshevIILowPass(Dsp.ChebyshevII.LowPassBase* native, int order, double rippleDB, double f1, double f2)
    {
        CheckOrder(order);
        Write(native, 96, ChebyshevII(order, rippleDB, (p, z) => DesignFilter.IirLpTf(f2 / f1, p, z), new[] { 1.0, 1.0 }), 0, 1);
    }

    public static void chebyshevIIHighPass(Dsp.ChebyshevII.HighPassBase* native, int order, double rippleDB, double f1, double f2)
    {
        CheckOrder(order);
        Write(native, 96, ChebyshevII(order, rippleDB, (p, z) => DesignFilter.IirHpTf(f2 / f1, p, z), new[] { 1.0, -1.0 }), 0.5, 1);
    }

    public static void chebyshevIIBandPass(Dsp.ChebyshevII.BandPassBase* native, int order, double rippleDB, double f1, double f2, double f3)
    {
        CheckOrder(order);
        Write(native, 96, ChebyshevII(order, rippleDB, (p, z) => DesignFilter.IirBpTf(Low(f1, f2, f3), High(f1, f2, f3), p, z), new[] { 1.0, 0.0, -1.0 }), Centre(f1, f2, f3), 1);
    }

    // Elliptic: rippleDB is the pass-band ripple, f3 the stop-band attenuation in dB.
    public static void ellipticLowPass(Dsp.Elliptic.LowPassBase* native, int order, double rippleDB, double f1, double f2, double f3)
    {
        CheckOrder(order);
        Write(native, 12160, new NWaves.Filters.Elliptic.LowPassFilter(f2 / f1, order, rippleDB, f3).Tf, 0, RippleGain(order, rippleDB));
    }

    /// <summary>Runs one sample through the sections in turn (direct form II).</summary>
    public static double next(void* native, int sectionOffset, int stateOffset, double sample)
    {
        double* state = (double*)((byte*)native + stateOffset + StateHead);
        for (int i = 0; i < *(int*)native; i++, state += 2)
        {
            double* s = Section(native, sectionOffset, i);
            double w = sample - s[1] * state[0] - s[2] * state[1];
            sample = s[5] * w + s[3] * state[0] + s[4] * state[1];
            state[1] = state[0];
            state[0] = w;
        }
        return sample;
    }

    /// <summary>The sections' responses multiplied at z = e^(j·2π·normalizedFrequency).</summary>
    public static DigitalFiltering.Complex response(void* native, int sectionOffset, double normalizedFrequency)
    {
        NumComplex h = Response(native, sectionOffset, normalizedFrequency);
        return new DigitalFiltering.Complex { Re = h.Real, Im = h.Imaginary };
    }

    private static NumComplex Response(void* native, int sectionOffset, double normalizedFrequency)
    {
        NumComplex z1 = NumComplex.Exp(new NumComplex(0, -2 * Math.PI * normalizedFrequency));
        NumComplex h = NumComplex.One;
        for (int i = 0; i < *(int*)native; i++)
        {
            double* s = Section(native, sectionOffset, i);
            h *= (s[5] + (s[3] + s[4] * z1) * z1) / (1 + (s[1] + s[2] * z1) * z1);
        }
        return h;
    }

    private static double* Section(void* native, int sectionOffset, int index)
    {
        return (double*)((byte*)native + sectionOffset + 48 * index);
    }

    private static void CheckOrder(int order)
    {
        if (order < 1 || order > MaxOrder)
        {
            throw new ArgumentOutOfRangeException(nameof(order), order, "The order must be from 1 to " + MaxOrder + ".");
        }
    }

    /// <summary>
    /// Writes the sections of tf and scales them to gain passGain at passFrequency, the frequency
    /// where the analogue prototype's DC lands.
    /// </summary>
    private static void Write(void* native, int sectionOffset, TransferFunction tf, double passFrequency, double passGain)
    {
        TransferFunction[] sections = DesignFilter.TfToSos(tf);
        *(int*)native = sections.Length;
        for (int i = 0; i < sections.Length; i++)
        {
            double[] b = sections[i].Numerator, a = sections[i].Denominator;
            double* s = Section(native, sectionOffset, i);
            s[0] = a[0];
            s[1] = Coeff(a, 1) / a[0];
            s[2] = Coeff(a, 2) / a[0];
            s[3] = Coeff(b, 1) / a[0];
            s[4] = Coeff(b, 2) / a[0];
            s[5] = b[0] / a[0];
        }
        double scale = passGain / Response(native, sectionOffset, passFrequency).Magnitude;
        for (int k = 3; k < 6; k++)
        {
            Section(native, sectionOffset, 0)[k] *= scale;
        }
    }

    private static double Coeff(double[] c, int index)
    {
        return index < c.Length ? c[index] : 0;
    }

    /// <summary>Pass-band gain at the prototype's DC: the ripple's bottom for an even order.</summary>
    private static double RippleGain(int order, double rippleDB)
    {
        return order % 2 == 0 ? Math.Pow(10, -rippleDB / 20) : 1;
    }

    private static double Low(double f1, double f2, double f3)
    {
        return (f2 - f3 / 2) / f1;
    }

    private static double High(double f1, double f2, double f3)
    {
        return (f2 + f3 / 2) / f1;
    }

    /// <summary>The band's centre after the bilinear transform's warping.</summary>
    private static double Centre(double f1, double f2, double f3)
    {
        return Math.Atan(Math.Sqrt(Math.Tan(Math.PI * Low(f1, f2, f3)) * Math.Tan(Math.PI * High(f1, f2, f3)))) / Math.PI;
    }

    /// <summary>
    /// Poles: reciprocals of the Chebyshev I poles for ε = 1/√(10^(dB/10) − 1); zeros ±j/cos((2k−1)π/2n).
    /// The zero at infinity of an odd order is not placed by NWaves, so missingZero adds it.
    /// </summary>
    private static TransferFunction ChebyshevII(int order, double rippleDB, Func<NumComplex[], NumComplex[], TransferFunction> design, double[] missingZero)
    {
        double v = Math.Asinh(Math.Sqrt(Math.Pow(10, rippleDB / 10) - 1)) / order;
        var poles = new NumComplex[order];
        var zeros = new List<NumComplex>();
        for (int k = 1; k <= order; k++)
        {
            double theta = (2 * k - 1) * Math.PI / (2 * order);
            poles[k - 1] = 1 / new NumComplex(-Math.Sinh(v) * Math.Sin(theta), Math.Cosh(v) * Math.Cos(theta));
            if (2 * k - 1 != order)
            {
                zeros.Add(new NumComplex(0, 1 / Math.Cos(theta)));
            }
        }
        TransferFunction tf = design(poles, zeros.ToArray());
        return order % 2 == 0 ? tf : tf * new TransferFunction(missingZero, new[] { 1.0 });
    }
}
