/*
 * Computes arithmetic means, either over a list of cell strings with blank entries skipped, or
 * over the Cases values of crosstab rows that belong to one case group.
 */
using static FarStat.Business.Output;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace FarStat.Business
{
    class ArithMean
    {
        private object variable;

        public ArithMean()
        {

        }

        public double Calculat_mean(List<string> DataList)
        {
            double total_num = 0;
            double sum = 0;
            double arthi_mean = 0;

            foreach (var num in DataList)
            {
                if (num != "" && num != null)
                {
                    double val = Convert.ToDouble(num);
                    sum = sum + val;
                    total_num++;
                }
                try
                {
                    arthi_mean = sum / total_num;
                }
                catch (Exception)
                {

                    MessageBox.Show("Can not do arithmetic mean");
                    return 0;
                }

            }
            return arthi_mean;



        }

        internal double Calculat_mean(List<Crosstab> CrossTabList , string name)
        {
            // Grouping by caseGroup after filtering on one name yields at most one group; rows
            // whose Cases is "." are left out, e.g. 2, 4 and "." give 6 / 2 = 3, and no matching
            // rows give 0.
            var result =
                (from n in CrossTabList
                 where n.caseGroup.Equals(name) && n.Cases.ToString() != "."
                 group n by n.caseGroup into g
                 select new
                 {
                     Sumation = g.Sum(s => Convert.ToDouble(s.Cases)),
                     index = g.Count(),
                 }).FirstOrDefault();
                    if (result != null && result.index != 0)
            {
                return result.Sumation / result.index;
            }
                return 0;
        }

    }
}
