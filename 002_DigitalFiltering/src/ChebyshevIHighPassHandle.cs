using System;
using System.Runtime.InteropServices;

namespace DigitalFiltering;

public class ChebyshevIHighPassHandle : IDisposable
{
	protected unsafe Dsp.ChebyshevIHighPassNative* native;

	protected unsafe ChebyshevIHighPassHandle()
	{
		native = (Dsp.ChebyshevIHighPassNative*)Module1.@new(880u);
	}

	protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			// The size passed to delete has to be 880 bytes for this layout.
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
