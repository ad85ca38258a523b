/*
 * Command-line demo of ButterworthLowPass. It parses the sample rate and cutoff in the invariant
 * culture and builds the filter with 4 as its first argument. It prints the second-order-section
 * coefficients one section per row, then the response magnitude at the cutoff. Finally it passes
 * each nonblank stdin line through Next and prints the output. Exits with 2 on a wrong argument
 * count.
 */
using System;
using System.Globalization;
using DigitalFiltering;

namespace FilterExample
{
    /// <summary>
    /// Usage: FilterExample SAMPLE_RATE CUTOFF &lt; samples (one number a line)
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: FilterExample SAMPLE_RATE CUTOFF < samples");
                return 2;
            }

            double sampleRate = double.Parse(args[0], CultureInfo.InvariantCulture);
            double cutoff = double.Parse(args[1], CultureInfo.InvariantCulture);
            using (var filter = new ButterworthLowPass(4, sampleRate, cutoff))
            {
                // Each row is read as six columns, in the order the header line names them.
                double[,] coeffs = filter.GetFilterCoeffs();
                Console.WriteLine("b0 b1 b2 a0 a1 a2");
                for (int row = 0; row < coeffs.GetLength(0); row++)
                {
                    for (int col = 0; col < 6; col++)
                    {
                        Console.Write(coeffs[row, col].ToString("G6", CultureInfo.InvariantCulture) + (col < 5 ? " " : "\n"));
                    }
                }
                // Response takes frequency as a fraction of the sample rate. For example, a cutoff
                // of 1000 at a rate of 48000 passes 0.0208.
                Console.WriteLine("|Response| at cutoff: " + filter.Response(cutoff / sampleRate).Magnitude().ToString("F4", CultureInfo.InvariantCulture));

                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    // Blank lines are skipped, but any other line that does not parse as an
                    // invariant-culture number throws from double.Parse.
                    if (line.Trim().Length > 0)
                    {
                        double sample = double.Parse(line, CultureInfo.InvariantCulture);
                        Console.WriteLine(filter.Next(sample).ToString("F6", CultureInfo.InvariantCulture));
                    }
                }
            }
            return 0;
        }
    }
}
