using System;
using System.Runtime.InteropServices;

namespace DigitalFiltering;

public class ChebyshevILowPassHandle : IDisposable
{
	protected unsafe Dsp.ChebyshevILowPassNative* native;

	protected unsafe ChebyshevILowPassHandle()
	{
		native = (Dsp.ChebyshevILowPassNative*)Module1.@new(880u);
	}

	protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			// Chebyshev objects are 8 bytes larger, so delete has to be given 880 bytes.
			Module1.delete(native, 880u);
			native = null;
			// Keeps this wrapper reachable until the native call returns.
			GC.KeepAlive(this);
		}
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}
}
