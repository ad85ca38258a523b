/*
 * Owns the 1384-byte native block for the Bessel band-pass wrapper: the constructor allocates it
 * through Module1.@new, and Dispose frees it with the same size and then nulls the pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace DigitalFiltering;

public class BesselBandPassHandle : IDisposable
{
	protected unsafe Dsp.BesselBandPassNative* native;

	protected unsafe BesselBandPassHandle()
	{
		native = (Dsp.BesselBandPassNative*)Module1.@new(1384u);
	}

	protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			Module1.delete(native, 1384u);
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
