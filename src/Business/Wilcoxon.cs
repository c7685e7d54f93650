/*
 * Performs a Wilcoxon signed-rank test on two columns of string cells read pairwise. differnte
 * builds first-minus-second differences, arrangment sorts their absolute values,
 * wilcoxon_test_indexing assigns averaged ranks and negates those of negative differences, and the
 * rank summaries, tie sizes and count of nonzero differences feed the normal approximation in
 * z_value and asymp_sig. Nothing is cached: each public method recomputes from the two stored
 * columns, so asymp_sig reruns the whole chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FarStat.Business
{
   class Wilcoxon
    {
       /// <summary>
       /// The two columns are compared index by index; differnte stops at the shorter one.
       /// </summary>
       private List<string> firstPaire = new List<string>();
        private List<string> secpaire = new List<string>();
        public Wilcoxon(List<string> firstRow , List<string>secRow)
        {
            firstPaire = firstRow;
            secpaire = secRow;
        }

        public List<double> differnte()
        {
            List<double> diff = new List<double>();
            int size = 0;
            if (firstPaire.Count < secpaire.Count)
            {
                size = firstPaire.Count;
            }
            else
            {
                size = secpaire.Count;
            }
            // Pairs with a blank value, and zero differences, are left out of the ranks;
            // ties() counts the zero differences.
            for (int i = 0; i < size; i++)
            {
                if (firstPaire[i] == "" || secpaire[i] == "")
                    continue;
                // Example: first {"5","3","4",""} and second {"3","3","6","1"} give differences 2
                // and -2; the zero and the blank pair drop out.
                double difference = Convert.ToDouble(firstPaire[i]) - Convert.ToDouble(secpaire[i]);
                if (difference != 0)
                    diff.Add(difference);
            }
            return diff;
        }

        /// <summary>
        /// Returns ranks in the order of the sorted absolute differences, not the original pair
        /// order, with the ranks of negative differences made negative.
        /// </summary>
        public List<double> wilcoxon_test_indexing()
        {
            List<double> difference = differnte();
            List<double> ranks = new List<double>();
            List<double> differenceWhitValue = new List<double>();
            double rowIndex = 0;
            int tieStart = 0;
            double averageRank = 0;
            List<double> arrang = arrangment(difference);
            for (int i = 0; i < difference.Count; i++)
            {
                ranks.Add(i + 1);
            }
            // Any absolute value occurring more than once is collected so its run of positions can
            // share one averaged rank.
            var groups = arrang.GroupBy(i => i);
            List<double> tiedValues = new List<double>();
            foreach (var ki in groups)
            {
                if (ki.Count() > 1)
                {
                    tiedValues.Add(ki.Key);
                }
            }
            for (int a = 0; a < arrang.Count; a++)
            {
                // rowIndex holds the next position to examine, letting the loop skip past a tied
                // run once its ranks are set. Example: sorted {1,2,2,5} has a tie of 2 at
                // positions 1 and 2, ranks 2 + 3 = 5 averaged to 2.5, so ranks become
                // {1,2.5,2.5,4} and position 2 is skipped.
                if (a >= rowIndex)
                {
                    double summA = 0.0;
                    rowIndex = 1;
                    for (int b = 0; b < tiedValues.Count; b++)
                    {

                        if (arrang[a] == tiedValues[b])
                        {

                            foreach (var kC in groups)
                            {
                                if (kC.Key == arrang[a])
                                {
                                    rowIndex = kC.Count();
                                    tieStart = a;
                                }
                            }

                            for (int c = 0; c < rowIndex; c++)
                            {
                                summA = summA + (tieStart + (c + 1));
                            }
                            averageRank = summA / rowIndex;
                            for (int d = 0; d < rowIndex; d++)
                            {
                                ranks[tieStart + d] = averageRank;
                            }

                            break;
                        }

                    }
                    rowIndex = a + rowIndex;
                }

            }
            List<double> negitive = ranking(difference);
            for (int n = 0; n < arrang.Count; n++)
            {
                differenceWhitValue.Add(arrang[n]);
            }
            for (int v = 0; v < negitive.Count; v++)
            {

                // Each negative difference negates the first still-positive matching entry;
                // flipping differenceWhitValue[l] stops a second negative of the same size from
                // hitting the same slot. Example: differences {-2,5,1,2} turn ranks {1,2.5,2.5,4}
                // into {1,-2.5,2.5,4}.
                for (int l = 0; l < differenceWhitValue.Count; l++)
                {
                    if (Math.Abs(negitive[v]) == differenceWhitValue[l])
                    {

                        differenceWhitValue[l] = differenceWhitValue[l] * -1;
                        ranks[l] = ranks[l] * -1;
                        break;
                    }
                }

            }

            return ranks;

        }

        private List<double> ranking(List<double> difference)
        {
            List<double> negRank = new List<double>();
            for (int i = 0; i < difference.Count; i++)
            {
                if (difference[i] < 0)
                {
                    negRank.Add(difference[i]);
                }
            }
            return negRank;

        }

          private List<double> arrangment(List<double> difference)
        {

          
             List<double> arrang = new List<double>();
            for (int i = 0; i < difference.Count; i++)
            {
                arrang.Add(Math.Abs(difference[i]));
            }
            arrang.Sort();
          return arrang;
        }

        /// <summary>
        /// Returns three values: how many ranks are negative, the absolute value of what
        /// ArithMean.Calculat_mean gives for those ranks, and the absolute sum of those ranks.
        /// Example: ranks {1,-2.5,2.5,4} give count 1 and sum 2.5.
        /// </summary>
        public List<double> negative_rank()
        {
            List<double> uWilcox = wilcoxon_test_indexing();

            List<string> numRank = new List<string>();
            List<double> allResult = new List<double>();
            for (int i = 0; i < uWilcox.Count(); i++)
            {
                if (uWilcox[i] < 0)
                {
                    numRank.Add(uWilcox[i] + "");
                }
            }
            int count = numRank.Count;
            ArithMean meanN = new ArithMean();
            var meanVal = meanN.Calculat_mean(numRank);
            double sumPos = 0.0;
            for (int c = 0; c < numRank.Count; c++)
            {
                if (numRank[c] != null && (!numRank[c].Trim().Equals("")))
                {
                    sumPos = sumPos + (Convert.ToDouble(numRank[c]));
                }
            }
            allResult.Add(count);
            allResult.Add(Math.Abs(meanVal));
            allResult.Add(Math.Abs(sumPos));
            return allResult;
        }

        /// <summary>
        /// Same three values for the positive ranks; for {1,-2.5,2.5,4} that is count 3 and sum
        /// 7.5.
        /// </summary>
        public List<double> positive_rank()
        {
            List<double> uWilcox = wilcoxon_test_indexing();

            List<string> numRank = new List<string>();
            List<double> allResult = new List<double>();
            for (int i = 0; i < uWilcox.Count(); i++)
            {
                if (uWilcox[i] > 0)
                {
                    numRank.Add(uWilcox[i] + "");
                }
            }
            int count = numRank.Count;
            ArithMean meanN = new ArithMean();
            var meanVal = meanN.Calculat_mean(numRank);
            double sumPos = 0.0;
            for (int c = 0; c < numRank.Count; c++)
            {
                if (numRank[c] != null && (!numRank[c].Trim().Equals("")))
                {
                    sumPos = sumPos + (Convert.ToDouble(numRank[c]));
                }
            }
            allResult.Add(count);
            allResult.Add(Math.Abs(meanVal));
            allResult.Add(Math.Abs(sumPos));
            return allResult;
        }

        /// <summary>
        /// Counts zero differences among pairs with both cells filled; it walks firstPaire's full
        /// length, so secpaire needs at least as many entries.
        /// </summary>
        public int ties()
        {
            int tiesZero = 0;
            List<double> diffFirstSec = new List<double>();
            for (int i = 0; i < firstPaire.Count; i++)
            {
                if (firstPaire[i] != "" && secpaire[i] != "")
                    diffFirstSec.Add(Convert.ToDouble(firstPaire[i])
                                                       - Convert.ToDouble(secpaire[i]));

            }
            for (int j = 0; j < diffFirstSec.Count; j++)
            {
                if (diffFirstSec[j] == 0)
                {
                    tiesZero++;
                }
            }
            return tiesZero;
        }
        /// <summary>
        /// This count n of nonzero differences sets the expected rank sum and variance in z_value.
        /// </summary>
        public int total_number()
        {
            #region takeOutZeros
            return differnte().Count;
            #endregion
        }

        /// <summary>
        /// get z value for asymp value   
        /// </summary>
        /// <returns></returns>
        public List<double> z_value()
        {
            List<int> distinct = distinct_val();
            double powerSumOverAll = 0.0;
            double minSumRank = 0.0;
            List<double> positiveRank = positive_rank();
            List<double> negativeRank = negative_rank();
            List<double> values = new List<double>();
            // Element 0 records which sum is smaller: 0 when the negative-rank sum is, 1
            // otherwise, including equal sums; the smaller sum is the statistic.
            if (positiveRank[2] > negativeRank[2])
            {
                minSumRank = negativeRank[2];
                values.Add(0);
            }
            else
            {
                minSumRank = positiveRank[2];
                values.Add(1);
            }
            // Each tied group of size t lowers the variance by (t^3 - t) / 48.
            for (int i = 0; i < distinct.Count; i++)
            {
                powerSumOverAll += ((Math.Pow(distinct[i], 3)) - distinct[i]);
            }
            var len = total_number();
            double expectedValue = ((len) * (len + 1.0)) / 4.0;
            // Example: n = 4 with one tie of size 2 gives expected 4 * 5 / 4 = 5 and variance 4 *
            // 5 * 9 / 24 - 6 / 48 = 7.375; a smaller sum of 2.5 gives z = (2.5 - 5) / 2.716, about
            // -0.92.
            double voriance = ((((double)len * (double)(len + 1) * (2 * len + 1) / 24.0)) - (powerSumOverAll / 48.0));
            double eVal = Math.Sqrt(voriance);
            double z_value = ((minSumRank - expectedValue) / eVal);
            values.Add(z_value);
            return values;
        }

        /// <summary>
        /// get dupelicatve values for z valuecalculation
        /// </summary>
        /// <returns></returns>
        public List<int> distinct_val()
        {

            // Returns the size of each group of equal absolute differences that has more than one
            // member, for example {1,2,2,5} gives {2}.
            List<double> diff = differnte();
            List<double> arrang = arrangment(diff);
            var groups = arrang.GroupBy(i => i);
            List<int> groupSizes = new List<int>();
            List<int> tieSizes = new List<int>();
            foreach (var ki in groups)
            {
                if (ki != null)
                {
                    if (!(ki.Key.ToString()).Trim().Equals(""))
                    {
                        groupSizes.Add(ki.Count());
                    }
                }
            }

            for (int i = 0; i < groupSizes.Count; i++)
            {
                if (groupSizes[i] > 1)
                {
                    tieSizes.Add(groupSizes[i]);
                }
            }
            return tieSizes;
        }
        /// <summary>
        /// index outs asymbsig value
        /// </summary>
        /// <returns></returns>
        public double asymp_sig()
        {
            List<double> diff = differnte();
            List<double> zValue = z_value();
            List<string> difStr = new List<string>();
            double secondZVal = zValue[1];

            #region getMeanStandDevation

            ArithMean meanCalc = new ArithMean();
            StdDeviation StandDevCalc = new StdDeviation();


            for (int m = 0; m < 0; m++)
            {
                difStr.Add(Convert.ToString(diff[m]));
            }


            double meanVal = meanCalc.Calculat_mean(difStr);
            double variance = StandDevCalc.Variance(difStr, meanVal);
            double standard = StandDevCalc.StdDev(difStr, meanVal);

            #endregion

            ZScore zScoreObj = new ZScore();

            // That area is at most half the distribution, so this is the two-sided tail
            // probability; |z| of 9 or more yields 0 and z of 0 yields 1. Example: z = -0.92 gives
            // an area near 0.321 and a significance near 0.358.
            double indexZVal = 1 - (2 * zScoreObj.z_score_value(secondZVal));
            return indexZVal;
        }
    }
}
