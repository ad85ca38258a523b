using System;

namespace DigitalFiltering;

/// <summary>
/// No constructor is declared here, so nothing in this class sets up the native design.
/// </summary>
public class BesselLowPassBase : BesselLowPassHandle, IFilter
{
	public virtual unsafe void Reset()
	{
		// The state block starts 792 bytes in; resetting it leaves the coefficients intact.
		Module1.vl((Dsp.FilterResetState*)((nint)native + 792));
		GC.KeepAlive(this);
	}

	public virtual unsafe double[,] GetFilterCoeffs()
	{
		// The leading int is the section count; a count of 0 gives a 0×6 array.
		double[,] array = new double[*(uint*)native, 6];
		int num = 0;
		// Guards the do-while, whose body would otherwise run once with no sections.
		if (0 < *(int*)native)
		{
			// Sections are 48 bytes each, starting at byte 88, with the gain first.
			int* ptr = (int*)((nint)native + 88);
			do
			{
				// Row order is 40, 24, 32, gain, 8, 16, each multiplied by the gain.
				array[num, 0] = *(double*)((nint)ptr + 24 + 16) * *(double*)ptr;
				array[num, 1] = *(double*)ptr * *(double*)((nint)ptr + 24);
				array[num, 2] = *(double*)((nint)ptr + 24 + 8) * *(double*)ptr;
				array[num, 3] = *(double*)ptr;
				array[num, 4] = *(double*)((nint)ptr + 24 - 16) * *(double*)ptr;
				array[num, 5] = *(double*)((nint)ptr + 24 - 8) * *(double*)ptr;
				num++;
				// 12 ints equal 48 bytes, one section.
				ptr += 12;
			}
			while (num < *(int*)native);
		}
		GC.KeepAlive(this);
		return array;
	}
}

public class BesselLowPass : BesselLowPassBase
{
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
