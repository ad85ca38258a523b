/*
 * Holds the pointer to an 872-byte block from Module1.@new for the Bessel low-pass wrapper;
 * Dispose(true) frees it with the matching size, while disposing false frees nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace DigitalFiltering;

public class BesselLowPassHandle : IDisposable
{
	protected unsafe Dsp.BesselLowPassNative* native;

	protected unsafe BesselLowPassHandle()
	{
		native = (Dsp.BesselLowPassNative*)Module1.@new(872u);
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
