using System;
using System.Linq;
using System.Windows;
using FarStat.Business;

namespace FarStat.Business
{
	// betai: returns incomplete beta function
	// gammln: returns the log of the gamma function

	class PValue
	{
        #region constants

        private const int MAXIT = 100;
		private const double EPS = 3.0e-7; //the machine's floating threshold
		private const double FPMIN = 1.0e-30; //a number near the smallest representable floating-point number

        #endregion

		// From Numerical Recipes in C
		// Returns the incomplete beta function
        private double betai(double a, double b, double x)
		{
			double bt = 0;

			if (x == 0 || x == 1)
				bt = 0;
			else
				bt = Math.Exp(gammln(a + b) - gammln(a) - gammln(b) + a * Math.Log(x) + b * Math.Log(1.0 - x));
			if (x < (a + 1.0) / (a + b + 2.0))
				return (bt * betacf(a, b, x) / a);
			else
				return (1.0 - bt * betacf(b, a, 1.0 - x) / b);
		}

		// From Numerical Recipes in C
		// Returns the continued fraction evaluated by a modified Lentz's method

        private double betacf(double a, double b, double x)
		{
			int m, m2;
			double aa, del, c, d, h, qab, qam, qap;
			

			qab = a + b; //These q's will be used in factors that occur
			//	  in the coefficients (6.4.6).
			qap = a + 1.0;
			qam = a - 1.0;
			c = 1.0; //First step of Lentz's method.
			d = 1.0 - qab * x / qap;

			if (Math.Abs(d) < FPMIN) d = FPMIN;
			d = 1.0 / d;
			h = d;

		    for (m = 1; m <= MAXIT; m++)
			{
				m2 = 2 * m;
				aa = m * (b - m) * x / ((qam + m2) * (a + m2));
				d = 1.0 + aa * d; //One step (the even one) of the recurrence
				if (Math.Abs(d) < FPMIN) d = FPMIN;
				c = 1.0 + aa / c;
				if (Math.Abs(c) < FPMIN) c = FPMIN;
				d = 1.0 / d;
				h = h * d * c;
				aa = -(a + m) * (qab + m) * x / ((a + m2) * (qap + m2));
				d = 1.0 + aa * d; //Next step of the recurrence (the odd one).
				if (Math.Abs(d) < FPMIN) d = FPMIN;
				c = 1.0 + aa / c;
				if (Math.Abs(c) < FPMIN) c = FPMIN;
				d = 1.0 / d;
				del = d * c;
				h = h * del;
				if (Math.Abs(del - 1.0) < EPS) break; //Are we done?
			}

			return h;
		}

		// From Numerical Recipes in C
		// Returns the natural log of the gamma function evaluated by a formula from Lanczos

        private double gammln(double xx)
		{
			double x, y, tmp, ser;

            double[] cof = {76.18009172947146, -86.50532032941678, 24.01409824083091, -1.231739572450155, 0.1208650973866179E-2, -0.5395239384953E-5};
			int j;
			
            y = x = xx;
			tmp = x + 5.5;
			tmp -= (x + 0.5) * Math.Log(tmp);
			ser = 1.000000000190015;

            for (j = 0; j <= 5; j++) ser += cof[j] / ++y;

            return -tmp + Math.Log(2.5066282746310007 * ser / x);
		}

		//Gets the P-VALUE
        public double pvalue(double t, double df)
		{
			return betai(0.5 * df, 0.5, df / (df + (t * t)));
		}
	}
}
