/*
 * Holds a complex number; Magnitude is its length and Phase is its Atan2 angle in radians.
 */
using System;

namespace DigitalFiltering;

public struct Complex
{
	public double Re;

	public double Im;

	public double Magnitude()
	{
		return Math.Sqrt(Re * Re + Im * Im);
	}

	public double Phase()
	{
		return Math.Atan2(Im, Re);
	}
}
