using System;

namespace EVNODOR.Commons.Helpers
{
    public class Interpolation
    {
        private Interpolation() { }

        /// <summary>
        /// Returns linear interpolant for point x between points (x0, y0) and
        /// (x1, y1).
        /// </summary>
        /// <param name="x">Required x value.</param>
        /// <param name="x0">Left-hand x.</param>
        /// <param name="x1">Right-hand x.</param>
        /// <param name="y0">Left-hand y(x0)</param>
        /// <param name="y1">Right-hand y(x1)</param>
        /// <returns>Linear interpolant y(x) = y0 + (x-x0)*[(y1-y0)/(x1-x0)]</returns>
        public static double linear(double x, double x0, double x1, double y0, double y1)
        {
            // If we dealing with a point, return the point value
            if (x1 - x0 == 0) return (y0 + y1) / 2;

            return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
        }

        /// <summary>
        /// Return interpolant on point x based on a Lagrange polynomial through presented points.
        /// </summary>
        /// <param name="x">Point at which to evaluate fit.</param>
        /// <param name="xd">Array of x values to fit through.</param>
        /// <param name="yd">Array of corresponding y values to fit through.</param>
        /// <returns>Value of Lagrange interpolating polynomial at that point.</returns>
        public static double lagrange(double x, double[] xd, double[] yd)
        {
            if (xd.Length != yd.Length)
                throw new ArgumentException("Arrays must be of equal length.");


            double output = 0;

            // Empty arrays give 0. An exact hit on a node returns its y without evaluating the
            // polynomial.
            for (int n = 0, N = xd.Length; n < N; n++)
            {
                // If the point actually exists, simply return it as opposed to computing it
                if (x - xd[n] == 0) return yd[n];

                double co = yd[n];

                for (int i = 0; i < N; i++)
                {
                    // Nodes sharing an x value are skipped to avoid dividing by zero. Example:
                    // (0,0),(1,1),(2,4) at x=3 gives 0-3+12=9.
                    if (n != i && xd[n] - xd[i] != 0)
                        co *= (x - xd[i]) / (xd[n] - xd[i]);
                }

                output += co;
            }

            return output;
        }
    }
}
