/*
 * Allocates a 1384-byte native block with Module1.@new and frees it in Dispose with the same size;
 * the pointer is nulled afterward, and the public Dispose then calls GC.SuppressFinalize.
 */
using System;
using System.Runtime.InteropServices;

namespace DigitalFiltering;

public class ButterworthBandPassHandle : IDisposable
{
	protected unsafe Dsp.ButterworthBandPassNative* native;

	protected unsafe ButterworthBandPassHandle()
	{
		native = (Dsp.ButterworthBandPassNative*)Module1.@new(1384u);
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
