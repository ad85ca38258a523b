/*
 * Owns the 872-byte native block for the Butterworth high-pass wrapper; GC.KeepAlive in Dispose
 * keeps this object reachable until Module1.delete has returned and the pointer is nulled.
 */
using System;
using System.Runtime.InteropServices;

namespace DigitalFiltering;

public class ButterworthHighPassHandle : IDisposable
{
	protected unsafe Dsp.ButterworthHighPassNative* native;

	protected unsafe ButterworthHighPassHandle()
	{
		native = (Dsp.ButterworthHighPassNative*)Module1.@new(872u);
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
