/*
 * McNemar test on two paired columns. groupingData pairs the values by index and drops any pair
 * with an empty side. McNemarTest counts the pairs per cell of the 2×2 table and, when exactly
 * four cells occur, passes the two discordant cell counts to Two_Tailed_Exact_Sig. That method
 * returns an exact binomial two-tailed p-value as text. A null result means the table is not a
 * full 2×2 or there are more than 1000 discordant pairs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

namespace FarStat.Business
{
    class McNemar
    {
        private ObservableCollection<VariableView> oCollection = new ObservableCollection<VariableView>();
        /// <summary>
        /// One paired observation: a value from the grouping column and a value from the case
        /// column.
        /// </summary>
        public class Crosstab
        {
            public String caseGroup { get; set; }
            public String Cases { get; set; }
        }
        public String McNemarTest(List<String> DataList, List<String> groupCol)
        {
            List<Crosstab> returnCrosstabs = groupingData(DataList, groupCol);
            // Cells are sorted by Cases, then caseGroup. For categories a < b the order is (a,a),
            // (a,b), (b,a), (b,b), so indexes 1 and 2 are the discordant cells.
            List<KeyValuePair<String, List<Crosstab>>> linqCrosstab = returnCrosstabs.GroupBy(x => new { x.Cases, x.caseGroup }).OrderBy(DataGroup => DataGroup.Key.Cases).ThenBy(DataGroup => DataGroup.Key.caseGroup).
                 Select(DataGroup => new KeyValuePair<String, List<Crosstab>>(DataGroup.Key.Cases, DataGroup.ToList())).ToList<KeyValuePair<String, List<Crosstab>>>();

            // An unobserved combination, or more than two categories in either column, gives a
            // count other than four and a null result.
            if (linqCrosstab.Count() != 4)
            {
                return null;
            }
            else
            {
                string rowValue = Two_Tailed_Exact_Sig(linqCrosstab[1].Value.Count, linqCrosstab[2].Value.Count);

                return rowValue;
            }
        }

        private List<Crosstab> groupingData(List<String> DataList, List<String> groupCol)
        {
            Crosstab crosObject;

            List<Crosstab> crossData = new List<Crosstab>();
            // groupCol is indexed with DataList's positions, so it must be at least as long.
            for (int j = 0; j < DataList.Count; j++)
            {
                if (groupCol[j] != "" && DataList[j] != "")
                {
                    crosObject = new Crosstab();

                    crosObject.caseGroup = groupCol[j];
                    crosObject.Cases = DataList[j];
                    crossData.Add(crosObject);
                }
            }
            return crossData;
        }

        public String Two_Tailed_Exact_Sig(int b, int c)
        {

            // N is the number of discordant pairs and x the larger of the two counts.
            int N = b + c;
            int x = Math.Max(b, c);
            if (N < 1001)
            {
                double probabiliity = 0.0;
                int val = 0;
                double[] prob = new double[N + 1];
                double p = 0.5;
                double q = 0.5;

                double Sum = 0.0;
                int Nx = 1;

                // Builds ln N! as a sum of logs; the loops below build ln k! and ln (N − k)! the
                // same way, so comb is C(N, k) and prob[k] = C(N, k) · 0.5^N.
                for (int N_cnt = 1; N_cnt < N; N_cnt++)
                {
                    Sum += Math.Log(N_cnt);
                    Nx++;
                }

                if (Nx > 1)
                {
                    Sum = Sum + Math.Log(Nx);
                }


                for (int N_cnt = 0; N_cnt < N + 1; N_cnt++)
                {
                    int Zx = 1;
                    double results = 0;
                    for (int N_cnt1 = 1; N_cnt1 < N_cnt; N_cnt1++)
                    {
                        results += Math.Log(N_cnt1);
                        Zx++;
                    }

                    if (Zx > 1)
                    {
                        results = results + Math.Log(Zx);
                    }

                    val = N - N_cnt;
                    double sumx = 0.0;
                    int Val_N = 1;
                    for (int N_cnt1 = 1; N_cnt1 < val; N_cnt1++)
                    {
                        sumx += Math.Log(N_cnt1);
                        Val_N++;
                    }

                    if (Val_N > 1)
                    {
                        sumx = sumx + Math.Log(Val_N);
                    }

                    double comb = Sum - (results + sumx);

                    comb = Math.Exp(comb);

                    double probs = Math.Pow(p, N_cnt) * Math.Pow(q, (N - N_cnt));

                    prob[N_cnt] = comb * probs;
                }

                // Upper tail P(X ≥ x). Example: b = 1, c = 5 gives N = 6 and (6 + 1)/64 ≈ 0.109,
                // doubled to "0.219". Min caps the result at 1 when b = c.
                for (int N_cnt = x; N_cnt < N + 1; N_cnt++)
                {
                    probabiliity += prob[N_cnt] * 1;
                }

                return Math.Round(Math.Min(1, 2 * probabiliity), 3).ToString();
            }
            return null;
        }
    }
}
