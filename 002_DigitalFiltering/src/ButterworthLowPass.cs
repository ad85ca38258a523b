/*
 * Wraps the native Butterworth low-pass block from ButterworthLowPassHandle. Setup happens in the
 * constructor; after that, each method makes one Module1 call on the same block at fixed offsets
 * (sections at 88, state at 792). Each call is followed by GC.KeepAlive, so this object stays
 * reachable until the call returns. Reset hands only the state address to Module1.reset.
 */
using System;

namespace DigitalFiltering;

public class ButterworthLowPassBase : ButterworthLowPassHandle, IFilter
{
	public unsafe ButterworthLowPassBase(int* order, double* f1, double* f2)
	{
		// succeeded is set only after native setup succeeds, so the finally block disposes the
		// native object only when setup threw, before the exception propagates.
		bool succeeded = false;
		try
		{
			Module1.butterworthLowPass((Dsp.Butterworth.LowPassBase*)native, *order, *f1, *f2);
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
		// Runs the sample through the sections at 88 over the state block at 792.
		double result = Module1.next(native, 88, 792, sample);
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
		Module1.reset((Dsp.FilterResetState*)((nint)native + 792));
		GC.KeepAlive(this);
	}

	public virtual unsafe double[,] GetFilterCoeffs()
	{
		// The row count reads the first four bytes as unsigned and the loop condition reads the
		// same bytes as signed; with no sections the loop is skipped and a 0x6 array is returned.
		double[,] array = new double[*(uint*)native, 6];
		int section = 0;
		if (0 < *(int*)native)
		{
			int* ptr = (int*)((nint)native + 88);
			do
			{
				// Section doubles 2, 0.5, 0.25, 1, 3, 4 at offsets 0 to 40 give the row 8, 2, 6,
				// 2, 1, 0.5.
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

public class ButterworthLowPass : ButterworthLowPassBase
{
	public unsafe ButterworthLowPass(int order, double sampleRate, double cutoffFrequency)
		: base(&order, &sampleRate, &cutoffFrequency)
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
