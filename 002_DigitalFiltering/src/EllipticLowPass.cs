/*
 * Wraps the native elliptic low-pass block from EllipticLowPassHandle, a 12944-byte block whose
 * sections start at 12160 and whose state starts at 12864. The constructor configures it from the
 * order, the ripple and three more values, and frees it if that throws. Next, Response, Reset and
 * GetFilterCoeffs each use those offsets.
 */
using System;

namespace DigitalFiltering;

public class EllipticLowPassBase : EllipticLowPassHandle, IFilter
{
	public unsafe EllipticLowPassBase(int* order, double* rippleDB, double* f1, double* f2, double* f3)
	{
		bool succeeded = false;
		try
		{
			Module1.ellipticLowPass((Dsp.Elliptic.LowPassBase*)native, *order, *rippleDB, *f1, *f2, *f3);
			GC.KeepAlive(this);
			succeeded = true;
		}
		finally
		{
			if (!succeeded)
			{
				Dispose(disposing: true);
			}
		}
	}

	public virtual unsafe double Next(double sample)
	{
		// Runs the sample through the sections at 12160 over the state block at 12864.
		double result = Module1.next(native, 12160, 12864, sample);
		GC.KeepAlive(this);
		return result;
	}

	public virtual unsafe Complex Response(double normalizedFrequency)
	{
		Complex result = Module1.response(native, 12160, normalizedFrequency);
		GC.KeepAlive(this);
		return result;
	}

	public virtual unsafe void Reset()
	{
		Module1.reset((Dsp.FilterResetState*)((nint)native + 12864));
		GC.KeepAlive(this);
	}

	public virtual unsafe double[,] GetFilterCoeffs()
	{
		double[,] array = new double[*(uint*)native, 6];
		int section = 0;
		if (0 < *(int*)native)
		{
			// ptr advances 48 bytes per section, and each section's first double scales the rest,
			// so a section holding 2, 0.5, 0.25, 1, 3, 4 gives the row 8, 2, 6, 2, 1, 0.5.
			int* ptr = (int*)((nint)native + 12160);
			do
			{
				array[section, 0] = *(double*)((nint)ptr + 24 + 16) * *(double*)ptr;
				array[section, 1] = *(double*)ptr * *(double*)((nint)ptr + 24);
				array[section, 2] = *(double*)((nint)ptr + 24 + 8) * *(double*)ptr;
				array[section, 3] = *(double*)ptr;
				array[section, 4] = *(double*)((nint)ptr + 24 - 16) * *(double*)ptr;
				array[section, 5] = *(double*)((nint)ptr + 24 - 8) * *(double*)ptr;
				section++;
				ptr += 12;
			}
			while (section < *(int*)native);
		}
		GC.KeepAlive(this);
		return array;
	}
}

public class EllipticLowPass : EllipticLowPassBase
{
	/// <summary>
	/// sampleRate, cutoffFrequency and stopbandDB reach the base as f1, f2 and f3, passed by
	/// address.
	/// </summary>
	public unsafe EllipticLowPass(int order, double rippleDB, double sampleRate, double cutoffFrequency, double stopbandDB)
		: base(&order, &rippleDB, &sampleRate, &cutoffFrequency, &stopbandDB)
	{
	}

	public override double Next(double sample)
	{
		return base.Next(sample);
	}

	public override void Reset()
	{
		base.Reset();
	}

	public override Complex Response(double normalizedFrequency)
	{
		return base.Response(normalizedFrequency);
	}
}
