/*
 * Allocates the 872-byte native block for the Butterworth low-pass wrapper on construction;
 * Dispose(true) frees it with that size and nulls the pointer, and disposing false does nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace DigitalFiltering;

public class ButterworthLowPassHandle : IDisposable
{
	protected unsafe Dsp.ButterworthLowPassNative* native;

	protected unsafe ButterworthLowPassHandle()
	{
		native = (Dsp.ButterworthLowPassNative*)Module1.@new(872u);
	}

	protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			Module1.delete(native, 872u);
			native = null;
			GC.KeepAlive(this);
		}
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}
}
