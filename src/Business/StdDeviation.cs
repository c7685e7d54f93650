using System;
using System.Collections.Generic;
using System.Linq;
using FarStat.Business;

namespace FarStat.Business
{
    class StdDeviation
    {

        public StdDeviation()
        {

        }

        /// <summary>
        /// Example: {"2","4","",".","6"} with mean 4 gives squares 4 + 0 + 4 = 8 over 3 values, 8 /
        /// 2 = 4, root 2. A single usable value divides 0 by 0 and returns NaN.
        /// </summary>
        public double StdDev(List<string> DataList, double mean)
        {
            double powerOfDataList;
            double sumPowerDataList = 0.0;
            double rowSize = 0;

            foreach (var Data in DataList)
            {
                if (Data != "." && Data != "")
                {
                    powerOfDataList = Convert.ToDouble(Data);
                    sumPowerDataList += Math.Pow(powerOfDataList - mean, 2);
                    rowSize++;
                }
            }
            double stdev = Math.Pow(sumPowerDataList / (rowSize - 1), 0.5);
            return stdev;

        }

        public double Variance(List<string> DataList, double mean)
        {
            double powerOfDataList;
            double sumPowerDataList = 0.0;
            double rowSize = 0;

            foreach (var Data in DataList)
            {
                if (Data != "." && Data != "")
                {
                    powerOfDataList = Convert.ToDouble(Data);
                    sumPowerDataList += Math.Pow(powerOfDataList - mean, 2);
                    rowSize++;
                }
            }
            double variance = (sumPowerDataList / (rowSize - 1));
            return variance;

        }
        #region oneway

        internal double StdDev(List<Output.Crosstab> CrossTabList, double AMean, string Name)
        {
            double powerOfDataList;
            double sumPowerDataList = 0.0;
            double rowSize = 0;

            
            // Keeps records whose group equals Name and whose case is not "."; the mean passed in
            // should be that group's mean. Returns 0 when no record matches.
            var myGroup = CrossTabList.Where(n => n.caseGroup.ToString().Equals(Name) & n.Cases.ToString() != ".").Select(m => new
              {
                 valueList=m.Cases,
            });

            if (myGroup != null && myGroup.Count() > 0)
            {


                foreach (var val in myGroup)
                {
                    var data = val.valueList;

                    powerOfDataList = Convert.ToDouble(data);
                    sumPowerDataList += Math.Pow(powerOfDataList - AMean, 2);
                    rowSize++;
                }
                var result = Math.Pow(sumPowerDataList / (rowSize - 1), 0.5);
                return result;

            }
            else
                return 0;
        }
        #endregion

        public double StdErrorOfMean(List<string> DataList, double mean)
        {
            double stdDev = StdDev(DataList, mean);

            // Divides by the count of usable cells only. Example: standard deviation 2 over 4
            // usable cells gives 1.
            double stdOfMean = stdDev / Math.Sqrt(DataList.Count(d => d != "." && d != ""));
            return stdOfMean;
        }

    }

}
