namespace DigitalFiltering;

/// <summary>
/// A filter that takes samples one at a time and answers its frequency response and its
/// second-order-section coefficients.
/// </summary>
public interface IFilter
{
	double Next(double sample);

	void Reset();

	Complex Response(double normalizedFrequency);

	double[,] GetFilterCoeffs();
}
