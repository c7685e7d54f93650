/*
 * Provides the standardized score and two normal-area functions built on one five-term polynomial
 * approximation of the standard normal upper tail: exp(-v*v/2) / sqrt(2 pi) times a polynomial in
 * 1 / (1 + 0.2316419 v). Z_Score returns the cumulative probability at the score from ZValue;
 * z_score_value returns the area between 0 and |z|.
 */
using System;
using FarStat.Business;

namespace FarStat.Business
{
    class ZScore
    {
        /// <summary>
        /// Return the Z Value
        /// </summary>
        /// <param name="mean"></param>
        /// <param name="std"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public double ZValue(double mean, double std, double data)
        {
            // There is no check on std; a zero std gives infinity or NaN through double division.
            double z_value = (data - mean) / std;
            return z_value;
        }

        /// <summary>
        /// Returns the left-tail probability of the score: 0.5 at zero, 1 or 0 beyond plus or minus
        /// 9, otherwise the upper-tail value for |z|, complemented when data exceeds mean. Example:
        /// z = 1.96 gives about 0.975.
        /// </summary>
        public double Z_Score(double mean, double std, double data)
        {
            double phi = 0;

            double zScore = ZValue(mean, std, data);
            double v = Math.Abs(zScore);

            if (zScore == 0)
                return 0.5;

            if (zScore >= 9)
                return 1.0;

            if (zScore <= -9)
                return 0;

            double c = 1.0 / (1.0 + (0.2316419 * v));
            double a = Math.Exp((-Math.Pow(v, 2)) / 2.0) / Math.Sqrt(2.0 * Math.PI);
            double b = (0.31938153 * c) - (0.356563782 * Math.Pow(c, 2)) + (1.78147937 * Math.Pow(c, 3)) - (1.821255978 * Math.Pow(c, 4)) + (1.330274429 * Math.Pow(c, 5));

            phi = a * b;

            if (mean < data)
                phi = 1 - (a * b);

            return phi;
        }


        #region z_score_value

        /// <summary>
        /// returns first copileted asym value
        /// (the normal area between 0 and |z|; asymp_sig takes 1 - 2 * it)
        /// </summary>
        /// <param name="zValue"></param>
        /// <returns></returns>
        public double z_score_value(double zValue)
        {
            double phi = 0.0;

            double v = Math.Abs(zValue);

            if (zValue == 0.0)
            {
                phi = 0.0;
            }
            else
            {
                if (v >= 9.0)
                    return 0.5;

                double c = 1.0 / (1.0 + (0.2316419 * v));
                double a = Math.Exp(-Math.Pow(v, 2) / 2.0) / Math.Sqrt(2.0 * Math.PI);
                double b = (0.31938153 * c) - (0.356563782 * Math.Pow(c, 2)) + (1.78147937 * Math.Pow(c, 3)) - (1.821255978 * Math.Pow(c, 4)) + (1.330274429 * Math.Pow(c, 5));

                phi = 0.5 - (a * b);
            }


            return phi;
        }
        #endregion
    }
}
