using System;
using System.Runtime.InteropServices;

namespace DigitalFiltering;

public class ChebyshevIBandPassHandle : IDisposable
{
	protected unsafe Dsp.ChebyshevIBandPassNative* native;

	protected unsafe ChebyshevIBandPassHandle()
	{
		native = (Dsp.ChebyshevIBandPassNative*)Module1.@new(1392u);
	}

	protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			// Band-pass objects in this layout need 1392 bytes passed to delete.
			Module1.delete(native, 1392u);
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
