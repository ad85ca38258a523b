/*
 * Allocates the 12944-byte native block for the elliptic low-pass wrapper; Dispose(true) frees it
 * with the same size and nulls the pointer, and the public Dispose then calls GC.SuppressFinalize.
 */
using System;
using System.Runtime.InteropServices;

namespace DigitalFiltering;

public class EllipticLowPassHandle : IDisposable
{
	protected unsafe Dsp.EllipticLowPassNative* native;

	protected unsafe EllipticLowPassHandle()
	{
		native = (Dsp.EllipticLowPassNative*)Module1.@new(12944u);
	}

	protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		if (disposing)
		{
			Module1.delete(native, 12944u);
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
