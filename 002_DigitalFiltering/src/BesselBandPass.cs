/*
 * Wraps a native band-pass filter block that BesselBandPassHandle allocates. The constructor
 * configures it through Module1 and frees it again if that call throws; after that, every method
 * reads or updates the same block at fixed offsets. Next and Response work on the sections at 88,
 * Reset clears the state block at 1240 that Next uses, and GetFilterCoeffs copies the sections out
 * one row at a time.
 */
using System;

namespace DigitalFiltering;

public class BesselBandPassBase : BesselBandPassHandle, IFilter
{
	/// <summary>
	/// The handle base constructor runs first, so native already points at allocated memory; the
	/// pointers are dereferenced once here and are not kept.
	/// </summary>
	public unsafe BesselBandPassBase(int* order, double* f1, double* f2, double* f3)
	{
		bool succeeded = false;
		try
		{
			Module1.besselBandPass((Dsp.Bessel.BandPassBase*)native, *order, *f1, *f2, *f3);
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
		// Runs the sample through the sections at 88 over the state block at 1240.
		double result = Module1.next(native, 88, 1240, sample);
		GC.KeepAlive(this);
		return result;
	}

	public virtual unsafe Complex Response(double normalizedFrequency)
	{
		Complex result = Module1.response(native, 88, normalizedFrequency);
		GC.KeepAlive(this);
		return result;
	}

	public virtual unsafe void Reset()
	{
		Module1.resetWide((Dsp.FilterResetStateWide*)((nint)native + 1240));
		GC.KeepAlive(this);
	}

	public virtual unsafe double[,] GetFilterCoeffs()
	{
		double[,] array = new double[*(uint*)native, 6];
		int section = 0;
		if (0 < *(int*)native)
		{
			// Sections are 48 bytes apart (12 ints). Each row scales five section doubles by the
			// first one, so values 2, 0.5, 0.25, 1, 3, 4 give 8, 2, 6, 2, 1, 0.5.
			int* ptr = (int*)((nint)native + 88);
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

public class BesselBandPass : BesselBandPassBase
{
	public unsafe BesselBandPass(int order, double sampleRate, double centerFrequency, double widthFrequency)
		: base(&order, &sampleRate, &centerFrequency, &widthFrequency)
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
