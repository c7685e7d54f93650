/*
 * Holds a significance level alpha and its matching z value as a plain pair of settable
 * properties.
 */
namespace FarStat.Business
{
    class ConfidenceIntervalLevel
    {
        private double alpha;
        public double Alpha
        {
            get { return alpha; }
            set { alpha = value; }
        }
        private double z;
        public double Z
        {
            get { return z; }
            set { z = value; }
        }

    }
}
