using System;
using DigitalFiltering;
using Xunit;

namespace Rider.Tests
{
    public class FilterTests
    {
        const double Rate = 1000;

        /// <summary>
        /// Designs are checked by what they do to a step and two tones, by their response at the
        /// cutoff (or band edge), by their section count and by Reset repeating the first output.
        /// </summary>
        static void Check(IFilter filter, int rows, double stepLevel, double passHz, double stopHz, double edgeHz, double edgeMagnitude)
        {
            // Each row is a second-order section. Low- and high-pass orders 3 and 4 give 2 rows
            // and order 5 gives 3. A band-pass of order n gives n rows.
            Assert.Equal(rows, filter.GetFilterCoeffs().GetLength(0));
            // Precision 2 compares after rounding to two decimal places.
            Assert.Equal(edgeMagnitude, filter.Response(edgeHz / Rate).Magnitude(), 2);

            // The first output is kept to show that Reset restores the zero state exactly.
            double first = filter.Next(1);
            double output = first;
            for (int i = 0; i < 4000; i++)
            {
                output = filter.Next(1);
            }
            // After 4000 samples the step output has settled to the DC gain: 1 for a low-pass, 0
            // for high- and band-pass.
            Assert.Equal(stepLevel, output, 2);
            filter.Reset();
            Assert.Equal(first, filter.Next(1));

            // The lower bound 0.88 leaves room for the 1 dB Chebyshev ripple bottom, about 0.891.
            Assert.InRange(Amplitude(filter, passHz), 0.88, 1.01);
            Assert.InRange(Amplitude(filter, stopHz), 0, 0.02);
        }

        static double Amplitude(IFilter filter, double hz)
        {
            // Resets first, so the previous run's state does not leak in. Only the peak of the
            // last 1000 samples counts, after the start-up transient.
            filter.Reset();
            double peak = 0;
            for (int i = 0; i < 4000; i++)
            {
                double output = filter.Next(Math.Sin(2 * Math.PI * hz * i / Rate));
                if (i >= 3000)
                {
                    peak = Math.Max(peak, Math.Abs(output));
                }
            }
            return peak;
        }

        [Fact]
        public void Butterworth()
        {
            using (var low = new ButterworthLowPass(3, Rate, 50))
            {
                Check(low, 2, 1, 5, 450, 50, Math.Sqrt(0.5));
                // For order 3 the phase at the cutoff is −3π/4.
                Assert.Equal(-3 * Math.PI / 4, low.Response(50 / Rate).Phase(), 6);
            }
            using (var high = new ButterworthHighPass(4, Rate, 50))
            {
                Check(high, 2, 0, 450, 5, 50, Math.Sqrt(0.5));
            }
            // Centre 150 Hz with width 100 Hz gives band edges of 100 and 200 Hz. The edge check
            // uses 100 Hz.
            using (var band = new ButterworthBandPass(4, Rate, 150, 100))
            {
                Check(band, 4, 0, 150, 450, 100, Math.Sqrt(0.5));
            }
        }

        [Fact]
        public void Bessel()
        {
            using (var low = new BesselLowPass(4, Rate, 50))
            {
                // Bessel has no fixed gain at the cutoff, so the edge check compares the response
                // with itself. Only the other checks test anything here.
                Check(low, 2, 1, 5, 450, 50, low.Response(50 / Rate).Magnitude());
            }
            using (var high = new BesselHighPass(3, Rate, 50))
            {
                Check(high, 2, 0, 450, 2, 50, high.Response(50 / Rate).Magnitude());
            }
            using (var band = new BesselBandPass(2, Rate, 150, 100))
            {
                Check(band, 2, 0, 150, 480, 100, band.Response(100 / Rate).Magnitude());
            }
        }

        [Fact]
        public void ChebyshevI()
        {
            double bottom = Math.Pow(10, -1.0 / 20);
            using (var low = new ChebyshevILowPass(5, 1, Rate, 50))
            {
                Check(low, 3, 1, 5, 450, 50, bottom);
            }
            using (var high = new ChebyshevIHighPass(4, 1, Rate, 50))
            {
                Check(high, 2, 0, 450, 5, 50, bottom);
                // The even-order high-pass is scaled so that Nyquist, 0.5, where the prototype's
                // DC lands, sits at the ripple bottom.
                Assert.Equal(bottom, high.Response(0.5).Magnitude(), 6);
            }
            using (var band = new ChebyshevIBandPass(4, 1, Rate, 150, 100))
            {
                Check(band, 4, 0, 150, 450, 100, bottom);
            }
        }

        [Fact]
        public void ChebyshevII()
        {
            using (var low = new ChebyshevIILowPass(5, 40, Rate, 200))
            {
                // Chebyshev II reaches its stop-band attenuation at the cutoff: 40 dB is 0.01 at
                // 200 Hz.
                Check(low, 3, 1, 20, 450, 200, 0.01);
            }
            using (var high = new ChebyshevIIHighPass(3, 40, Rate, 100))
            {
                Check(high, 2, 0, 450, 5, 100, 0.01);
            }
            using (var band = new ChebyshevIIBandPass(3, 40, Rate, 250, 300))
            {
                // Edges are 250 ± 150, so 100 and 400 Hz. The check looks at 100 Hz.
                Check(band, 3, 0, 250, 480, 100, 0.01);
            }
        }

        [Fact]
        public void Elliptic()
        {
            using (var low = new EllipticLowPass(5, 1, Rate, 50, 60))
            {
                // The last argument, 60, is the stop-band attenuation in dB.
                Check(low, 3, 1, 5, 450, 50, Math.Pow(10, -1.0 / 20));
                // The using block disposes it a second time, which must not free the native filter again.
                low.Dispose();
            }
        }

        [Fact]
        public void OrderAboveEightThrows()
        {
            // Module1's MaxOrder is 8.
            Assert.Throws<ArgumentOutOfRangeException>(() => new ButterworthLowPass(9, Rate, 50));
        }
    }
}
