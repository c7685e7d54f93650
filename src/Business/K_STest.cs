/*
 * One-sample Kolmogorov–Smirnov test of a column against a normal distribution built from the mean
 * and standard deviation of that column. The constructor loads and sorts the named column once;
 * f_0, f_n and f_mines then each give one value per distinct non-blank text in ascending order, so
 * their indexes line up. d_pluse and d_mines take the largest gaps, d_absolute keeps the larger of
 * the two, ks_z_value scales it by √n, and Asymp_two_taild turns that into a two-tailed
 * significance. Every call recomputes from data.
 */
using SpssLib.SpssDataset;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace FarStat.Business
{
    /// <summary>
    /// 單一樣本Kolmogorov-Smirnov檢定
    /// 1.H0 : 本母體之次數配適度的分配是呈常態分配。
    ///     H1 : 本母體之次數配適度的分配非為常態分配。
    /// 2.計算F0(X)--假設內之經驗累積次數分配 ，利用Z分配得知P(r<=(X-u0/s0))
    /// 3.計算Fn(X)--各組累計觀察次數與組數之比。
    /// 4.計算兩者之差F0(X)-Fn(X)--則兩者之差↑越小越接近常態
    /// *若下表|Z|值小於第五欄Asymp-Sig（uncorrected）
    /// 則表示本樣本為母體樣本抽出則拒絕H0
    /// </summary>
    class K_STest
    {
        /// <summary>
        /// 變數資料向量
        /// </summary>
        private List<String> data = new List<String>();

        /// <summary>
        /// 輸入變數名稱
        /// </summary>
        /// <param name="name">選取變數名稱</param>
        public K_STest(String name)
        {
            // Fn(X) and F0(X) are taken over the values in ascending order; blank values stay
            // first and are skipped there.
            data = AccessToData.GetDataColByName(name).OrderBy(value => value.Trim().Equals("") ? double.MinValue : Convert.ToDouble(value)).ToList();
        }

        /// <summary>
        /// F0(X)
        /// </summary>
        /// <returns>F0(X)值</returns>
        public List<double> f_0()
        {
            if (data != null && data.Count > 0)
            {
                // The theoretical value for each point is whatever Z_Score returns for it, given
                // the mean and standard deviation below.
                ZScore z = new ZScore();
                ArithMean am = new ArithMean();

                StdDeviation sd = new StdDeviation();

                double mean = am.Calculat_mean(data);
                double variance = sd.Variance(data, mean);
                double stdDev = sd.StdDev(data, mean);

                List<double> f_0_value = new List<double>();

                // F0(X) at each distinct value, as Fn(X) is taken.
                foreach (string value in data.Distinct())
                {
                    // Blank entries sort first and are skipped here, as in f_n and f_mines, which
                    // keeps all three lists the same length.
                    if (value != null && value.Trim().Equals("") == false)
                    {
                        double zScore = z.Z_Score(mean, stdDev, Convert.ToDouble(value));
                        f_0_value.Add(zScore);
                    }
                }

                return f_0_value;
            }
            return null;

        }

        /// <summary>
        /// Fn(X)--由小到大遞增
        /// </summary>
        /// <returns>N/n</returns>
        public List<double> f_n()
        {
            if (data != null && data.Count > 0)
            {
                double cumulativeCount = 0;
                // n() counts only non-blank entries, so blanks do not lower the shares.
                double count = n();
                //groupby object非數值型資料 string
                System.Collections.Generic.IEnumerable<IGrouping<String, String>> query = data.GroupBy(i => i);
                List<double> cumulativeShares = new List<double>();
                foreach (var temp in query)
                {
                    if (temp != null & temp.Key.Trim().Equals("") == false)
                    {
                        cumulativeCount += temp.Count();
                        // Share up to and including this value: 1, 1, 2, 3 gives 0.5, 0.75, 1.0;
                        // f_mines gives 0, 0.5, 0.75 for the same data.
                        double cumulativeShare = cumulativeCount / count;
                        cumulativeShares.Add(cumulativeShare);
                    }
                }

                return cumulativeShares;
            }
            return null;
        }

        public List<double> f_mines()
        {
            if (data != null && data.Count > 0)
            {
                double cumulativeCount = 0;
                double count = n();
                System.Collections.Generic.IEnumerable<IGrouping<String, String>> query = data.GroupBy(i => i);
                List<double> cumulativeShares = new List<double>();
                foreach (var temp in query)
                {
                    if (temp != null & temp.Key.Trim().Equals("") == false)
                    {
                        // the share of the values below this one
                        double cumulativeShare = cumulativeCount / count;
                        cumulativeCount += temp.Count();
                        cumulativeShares.Add(cumulativeShare);
                    }
                }

                return cumulativeShares;
            }
            return null;
        }

        public double d_pluse()
        {
            if (data != null && n() > 0)
            {

                List<double> f0x = f_0();//理論值
                List<double> fnx = f_n();//觀察值

                List<double> cumulative = f0x;
                //get minum count
                if (cumulative.Count > fnx.Count)
                {
                    cumulative = fnx;
                }

                List<double> post = new List<double>();

                // D+ is the largest Fn(X) − F0(X) over all points.
                for (int i = 0; i < cumulative.Count; i++)
                {
                    //↑↓D值 
                    double top = fnx[i] - f0x[i];
                    post.Add(top);
                }
                double Number = post.Max();
                return Number;
            }
            return (0.0);
        }

        public double d_mines()
        {
            if (data == null || n() == 0) return (0.0);
            List<double> cumulative = new List<double>();
            List<double> f0x = f_0();//累積次數↑
            cumulative = f0x;

            List<double> fnx = f_mines();//累積次數↓

            List<double> post = new List<double>();

            //get minum count
            if (cumulative.Count > fnx.Count)
            {
                // As in d_pluse, only the shorter length is walked.
                cumulative = fnx;
            }


            // D− is the largest F0(X) minus the share strictly below X.
            for (int i = 0; i < cumulative.Count; i++)
            {
                //↑↓D值 
                double top = f0x[i] - fnx[i];
                post.Add(top);
            }
            double Number = post.Max();
            return Number;
        }

        public double d_absolute()
        {
            double dpluse = d_pluse();
            double dmines = d_mines();
            // With no valid data both sides return 0.0, so the result is 0.0.
            if (dpluse >= dmines)
            {
                return dpluse;
            }
            else
            {
                return dmines;
            }
        }

        public double ks_z_value()
        {
            double D = d_absolute();
            // Example: D = 0.2 and n = 25 give 0.2 × 5 = 1.0.
            double ks_z = D * Math.Sqrt(n());
            return ks_z;
        }

        public double Asymp_two_taild()
        {
            double zvalue = ks_z_value();
            double position = 0.0;
            double tmp_number = 0.0;
            // Piecewise approximation of the two-tailed significance: values below 0.27 give 1.
            if (0.00 <= zvalue & zvalue < 0.27)
            {
                position = 1.0;
            }
            else
            {
                if (0.27 <= zvalue & zvalue < 1.0)
                {
                    tmp_number = Math.Exp(-1.233701 * Math.Pow(zvalue, -2));
                    position = 1 - ((2.506628 / zvalue) * (tmp_number + Math.Pow(tmp_number, 9) + Math.Pow(tmp_number, 25)));
                }
                else
                {
                    // Example: z = 1.0 gives t = e^−2 ≈ 0.1353, and 2 × (t − t⁴ + t⁹ − t¹⁶) ≈
                    // 0.270.
                    if (1.0 <= zvalue & zvalue < 3.1)
                    {
                        tmp_number = Math.Exp(-2.000 * Math.Pow(zvalue, 2));
                        position = 2 * (tmp_number - Math.Pow(tmp_number, 4) + Math.Pow(tmp_number, 9) - Math.Pow(tmp_number, 16));
                    }
                    else
                    {
                        // Values of 3.1 and above keep the starting 0.0.
                        if (zvalue <= 3.10)
                        {
                            position = 0.0;
                        }
                    }
                }
            }
            return position;
        }

        public int n()
        {
            // Trimmed whitespace-only entries count as blank.
            return data.Count(value => value.Trim().Equals("") == false);
        }

        /// <summary>
        /// 1.groupby object非數值型資料 string
        /// Lambda Expression
        /// group 分組 By by 分組條件利用 Key
        /// data為一個集合資料物件
        /// 每一個集合物件利用一個 i 來做 by 分組條件
        /// data 每組所有資料
        /// i 該組的index值
        /// query為所有分組的總集合
        /// temp每一組的所有值和個數
        /// </summary>
        public void test()
        {
            // Shows one message box per distinct text with its count; each box blocks until
            // closed.
            System.Collections.Generic.IEnumerable<IGrouping<String, String>> query = data.GroupBy(i => i);   
            foreach (var temp in query)
            {
                MessageBox.Show(temp.Key + "...." + temp.Count());
            }
        }
    }
}
