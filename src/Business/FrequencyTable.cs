using System;
using System.Collections.Generic;
using System.Linq;

namespace FarStat.Business
{
    class FrequencyTable
    {
        /// <summary>
        /// 變數內容
        /// </summary>
        private List<String> names;

        /// <summary>
        /// 出現次數
        /// </summary>
        private List<int> counts;

        /// <summary>
        /// Numeric value of each group. A group's name is the first text seen for that value after
        /// sorting, so "1" and "1.0" share one group.
        /// </summary>
        private List<double> values;

        /// <summary>
        /// 百分比
        /// </summary>
        private List<double> percents;

        /// <summary>
        /// 有效百分比
        /// </summary>
        private List<double> validPercents;

        /// <summary>
        /// 累積百分比
        /// </summary>
        private List<double> cumulativePercents;

        /// <summary>
        /// 系統遺漏值個數
        /// </summary>
        private int missingCount;

        public List<String> DataName
        {
            get { return names; }
            set { names = value; }
        }

        public List<int> DataCount
        {
            get { return counts; }
            set { counts = value; }
        }
        public List<double> DataList
        {
            get { return values; }
            set { values = value; }
        }
        public List<double> Percent
        {
            get { return percents; }
            set { percents = value; }
        }
        public List<double> validPercent
        {
            get { return validPercents; }
            set { validPercents = value; }
        }
        public List<double> CPercent
        {
            get { return cumulativePercents; }
            set { cumulativePercents = value; }
        }
        public int MissingCount
        {
            get { return missingCount; }
            set { missingCount = value; }
        }
        /// <summary>
        /// Counts every entry passed to Grouping, missing ones included; ClassRank subtracts
        /// MissingCount from it.
        /// </summary>
        private int count = 0;

        /// <summary>
        /// 分類方法
        /// </summary>
        /// <param name="Data">所選變數</param>
        public FrequencyTable(List<String> Data)
        {
            MissingCount = 0;
            DataName = new List<string>();
            DataCount = new List<int>();
            DataList = new List<double>();
            Percent = new List<double>();
            validPercent = new List<double>();
            CPercent = new List<double>();

            // Grouping must run first, because the percent step reads DataCount and MissingCount.
            Grouping(Data);
            PercentCalculation();
        }

        /// <summary>
        /// 百分比計算
        /// </summary>
        private void PercentCalculation()
        {
            // Example: counts [2, 1] with one missing give Percent 50, 25 (denominator 4), valid
            // percent 66.67, 33.33 (denominator 3) and cumulative 66.67, 100, since each
            // cumulative entry is the running sum of valid percents.
            foreach (int num in DataCount)
            {
                Percent.Add((double)num / (DataCount.Sum() + MissingCount) * 100);
                validPercent.Add((double)num / DataCount.Sum() * 100);
                CPercent.Add(validPercent.Sum());
            }
        }

        /// <summary>
        /// 進行變數資料分類
        /// </summary>
        /// <param name="variable">變數</param>
        private void Grouping(List<String> variable)
        {
            // in numeric order, on a copy: the caller's list keeps its order
            variable = variable.OrderBy(value => value == "" || value == "." ? double.MinValue : Convert.ToDouble(value)).ToList();

                foreach (String data in variable)
                {
                    count++;
                    if (data == "." || data == "")
                    {
                        MissingCount = MissingCount + 1;
                        continue;
                    }

                    // The first non-missing value opens the first group; later values are compared
                    // with every group in turn.
                    if (DataList.Count == 0)
                    {
                        DataName.Add(data);
                        DataList.Add(Convert.ToDouble(data));
                        DataCount.Add(1);
                    }
                    else
                    {
                        // A new group is appended only after the last group fails to match, so
                        // equal values fold into one group in any order.
                        for (int i = 0; i < DataList.Count; i++)
                        {

                            //如果數值符合
                            if (DataList[i] == Convert.ToDouble(data))
                            {
                                //讓count +1 計算
                                DataCount[i] = DataCount[i] + 1;
                                //跳出迴圈
                                break;
                            }
                            else
                            {
                                //如果已經比較到最後
                                if (i == DataList.Count - 1)
                                {
                                    //新建一筆資料
                                    DataName.Add(data);
                                    DataList.Add(Convert.ToDouble(data));
                                    DataCount.Add(1);
                                    //跳出迴圈
                                    break;
                                }
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// 取得有效個數及系統遺漏值個數
        /// </summary>
        /// <returns>回傳有效個數及系統遺漏值個數</returns>
        public List<Int32> ClassRank()
        {
            // Index 0 holds the valid count and index 1 the missing count; four entries with one
            // "." give [3, 1].
            List<Int32> rank = new List<Int32>();
            int ValidCount = count - MissingCount;

            rank.Add(ValidCount);
            rank.Add(MissingCount);

            return rank;
        }
    }
}
