/*
 * Builds each statistics report: for every chosen variable or pair it reads a column of string
 * cells through AccessToData, runs the matching calculation classes, appends HtmlBuilder fragments
 * to one string and opens the wrapped page in a DisplayOutput window. The constructor used sets
 * the state the writers read: the one-list form fills variableName for the t test, K-S and
 * frequency writers, and the two-list form fills colNames and rowNames for WriteCrosstab, while
 * Wilcoxon pairs arrive as arguments. groupingData turns aligned columns into Crosstab records
 * shared by the grouped frequency table and the crosstab writer.
 */
using FarStat.Presentation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;

namespace FarStat.Business
{
    public class Output
    {

        private bool freqTable;
        /// <summary>
        /// Column names read by the per-variable writers; only the one-list constructor fills it.
        /// </summary>
        private List<string> variableName = new List<string>();
        private List<string> colNames = new List<string>();
        private List<string> rowNames = new List<string>();

        #region Constructors

        public Output()
        {

        }

        public Output(List<string> Name)
        {
            this.variableName = Name;
        }

        public Output(List<string> _colNames , List<string> _rowNames)
        {
            this.colNames = _colNames;
            this.rowNames = _rowNames;
        }

        #endregion

        #region wilocxon test
        /// <summary>
        /// firstPairs[i] is tested against secPairs[i], so secPairs needs at least as many names;
        /// the five result lists stay index-aligned with the pairs.
        /// </summary>
        public void WriteWilcoxonTest(List<string> firstPairs , List<string> secPairs)
        {
            string allOutPut = string.Empty;
            List<List<double>> posivie_rank = new List<List<double>>();
            List<List<double>> negative_rank = new List<List<double>>();
            List<double> z_value = new List<double>();
            List<int> ties = new List<int>();
            List<double> asymp_sig = new List<double>();

            for (int i = 0; i < firstPairs.Count ; i ++)
            {
              
                Wilcoxon wilcoxon_obj = new Wilcoxon(AccessToData.GetDataColByName(firstPairs[i]),
                                                     AccessToData.GetDataColByName(secPairs[i]));
                posivie_rank.Add(wilcoxon_obj.positive_rank());
                negative_rank.Add(wilcoxon_obj.negative_rank());
                // z_value returns a flag then the statistic; flag 0 means the negative-rank sum
                // was the smaller one, and then the sign is flipped. Example: rank sums 7.5
                // positive and 2.5 negative give z about -0.92, stored as 0.92.
                double m = wilcoxon_obj.z_value()[1];
                if (wilcoxon_obj.z_value()[0] == 0)
                    m = m * -1;
                z_value.Add(m);
            
                ties.Add(wilcoxon_obj.ties());
               
                asymp_sig.Add(wilcoxon_obj.asymp_sig());
            }

            allOutPut += HtmlBuilder.Wilcoxon(firstPairs, secPairs, negative_rank, posivie_rank, ties, z_value, asymp_sig);
            allOutPut += "<br/>";
            allOutPut += "<br/>";
            DisplayOutput Output = new DisplayOutput(HtmlBuilder.getCompleteHTML(allOutPut, "", ""));
            Output.Show();
        }
        #endregion

        #region oneSampleT-Test
        public void WriteOneSampleTTestOutPut(double defaultMean)
        {
            string allOutPut = string.Empty;
            foreach (var Name in variableName)
            {
                List<string> Data = AccessToData.GetDataColByName(Name);
                var totalCount = 0;
                foreach (var item in Data)
                {
                    // Counts cells that are neither empty nor null; this n gives the standard
                    // error and n - 1 degrees of freedom.
                    if (item != "" && item != null)
                        totalCount++;
                }
                var aMean = new ArithMean();
                var meanRes = aMean.Calculat_mean(Data);

                var stdDev = new StdDeviation();
                double stdRes = stdDev.StdDev(Data, meanRes);

                PValue _pValue = new PValue();

                var zscore = new ZScore();
                // With these arguments ZValue yields t = (mean - defaultMean) / (s / sqrt(n)).
                // Example: mean 12, defaultMean 10, s 4 and n 16 give t = 2 / 1 = 2 with 15
                // degrees of freedom.
                var zscoreRes = zscore.ZValue(defaultMean, stdRes / Math.Sqrt(totalCount), meanRes);

                allOutPut += HtmlBuilder.CommonTable(Name) + "<br/>";

                // PValue.pvalue evaluates the incomplete beta with parameters df/2 and 1/2 at
                // df/(df + t*t), the two-sided tail of Student's t.
                allOutPut += HtmlBuilder.oneSampleTTest(Name, zscoreRes, totalCount - 1, _pValue.pvalue(zscoreRes, totalCount - 1), meanRes - defaultMean);
                allOutPut += "<br/>";
                allOutPut += "<br/>";
            }

            DisplayOutput Output = new DisplayOutput(HtmlBuilder.getCompleteHTML(allOutPut, "", ""));

             Output.Show();

        }
        #endregion

        #region McNemar
        public void WriteMcNemarTest()
        {

        }
        #endregion


        #region OneWay

        /// <summary>
        /// An empty groupName gives one plain frequency table per variable, a non-empty one gives
        /// grouped crosstabs with extraM_Std as an optional extra column. With ft false neither
        /// branch runs and an empty report still opens.
        /// </summary>
        public void WriteOutput(bool ft,string groupName,string extraM_Std)
        {
            freqTable = ft;
            string allOutPut = string.Empty;
            if (variableName == null)
            {
                MessageBox.Show("Please choose a variable.");
                return;
            }

            if (freqTable & groupName == "")
            {
                //جدول فرآوانی ساده
                List<int> classRanks = new List<int>();
                double aMean = 0;
                double stanardDeviation = 0;
                allOutPut += HtmlBuilder.H3("جدول فرآوانی" , "");
                foreach (string Name in variableName)
                {
                    List<string> Data = AccessToData.GetDataColByName(Name);
                    FrequencyTable frequencyT = new FrequencyTable(Data);
                    classRanks = frequencyT.ClassRank();
                    var _aMean = new ArithMean();
                    aMean = _aMean.Calculat_mean(Data);
                    var stdDev = new StdDeviation();
                    stanardDeviation = stdDev.StdDev(Data, aMean);
                
                    allOutPut += HtmlBuilder.ClassRank(classRanks);
                    allOutPut += HtmlBuilder.FrequencyTable(Name, frequencyT.DataName, frequencyT.DataCount, frequencyT.Percent, frequencyT.validPercent, frequencyT.CPercent, frequencyT.MissingCount, aMean, stanardDeviation);
                }

            }
            else if (freqTable & groupName != "")
            {
                //جدول فرآوانی چند متغیره
                allOutPut += HtmlBuilder.H3("جدول فرآوانی چند متغیره" , "");
                List<string> Data = new List<string>();
                List<string> group = new List<string>();
                List<string> m_std = new List<string>();
                // The group column and the optional extra column are fetched once and reused
                // against every variable, so they must line up row by row with each variable's
                // column.
                group = AccessToData.GetDataColByName(groupName);
                if (extraM_Std != null && extraM_Std != "")
                    m_std = AccessToData.GetDataColByName(extraM_Std);
                foreach (string Name in variableName)
                {
                    Data = AccessToData.GetDataColByName(Name);
                    List<Output.Crosstab> outPut = new List<Crosstab>();
                    if (extraM_Std != null && extraM_Std != "")
                    {
                        outPut = groupingData(Data, group, m_std, extraM_Std);
                        allOutPut += HtmlBuilder.CrosstabTable(outPut, Name, extraM_Std , false);
                    }
                    else
                    {
                        outPut = groupingData(Data, group, null, null);
                        allOutPut += HtmlBuilder.CrosstabTable(outPut, Name, null , false);
                    }

                }

                
            }


            DisplayOutput Output = new DisplayOutput(HtmlBuilder.getCompleteHTML(allOutPut, "", ""));

            Output.Show();

        }
        #endregion


        #region one-sample k-s
        /// <summary>
        /// Count, mean and standard deviation come from the string column here, while the D
        /// statistics, Z and two-tailed significance come from K_STest built from the column name.
        /// </summary>
        public void WriteOneSampleK_S()
        {
            string allOutPut = string.Empty;
            foreach (var Name in variableName)
            {
                List<string> Data = AccessToData.GetDataColByName(Name);
                var totalCount = 0;
                foreach (var item in Data)
                {
                    if (item != "" && item != null)
                        totalCount++;
                }
                var aMean = new ArithMean();
                var meanRes = aMean.Calculat_mean(Data);

                var stdDev = new StdDeviation();
                double stdRes = stdDev.StdDev(Data, meanRes);

                var ks = new K_STest(Name);
                var d_absolute = ks.d_absolute();
                var d_pluse = ks.d_pluse();
                var d_mines = ks.d_mines();
                var ks_Z_value = ks.ks_z_value();
                var asymp_sig = ks.Asymp_two_taild();

                allOutPut += HtmlBuilder.K_STest(Name, totalCount, meanRes, stdRes, d_absolute, d_pluse, d_mines, ks_Z_value, asymp_sig);
                allOutPut += "<br/>";
                allOutPut += "<br/>";
            }

            DisplayOutput Output = new DisplayOutput(HtmlBuilder.getCompleteHTML(allOutPut, "", ""));

            Output.Show();

        }
        #endregion

        /// <summary>
        /// Each returned list starts with the requested name as a header, followed by that column's
        /// cell from every row as text; a name matching no column yields only the header.
        /// </summary>
        private List<List<String>> ConvertToList(DataTable Data , List<string> NameList)
        {
            List<List<String>> dataByCol = new List<List<string>>();

            foreach(string col in NameList)
            {
                List<string> data = new List<string>();
                data.Add(col);
                for(int row = 0 ; row < Data.Rows.Count ; row ++)
                {
                    for (int oCol = 0; oCol < Data.Columns.Count; oCol++)
                    {
                        if (Data.Columns[oCol].ColumnName == col)
                        {
                            data.Add(Data.Rows[row][oCol].ToString());
                            break;
                        }
                    }
                }
                dataByCol.Add(data);
            }

            return dataByCol;
        }


        #region Crosstable

        /// <summary>
        /// One case of a cross tabulation: its group value, its own value and, when an extra column
        /// is named, that column's value for the same row.
        /// </summary>
        public class Crosstab
        {
            public string caseM_Std { get; set; }
            public string caseGroup { get; set; }
            public string Cases { get; set;}
        }

        /// <summary>
        /// Crosses every name in colNames with every name in rowNames; each pair gets a table and,
        /// when statistics contains "McNemar", a McNemar result.
        /// </summary>
        public void WriteCrosstab(List<string> statistics)
        {

            string allOutPut = string.Empty;

            // After the two-list constructor variableName is an empty list, so this check does not
            // stop crosstab output.
            if (variableName == null)
            {
                MessageBox.Show("Please choose a variable.");
                return;
            }

            #region Crosstab
            allOutPut += HtmlBuilder.H3("جدول توافقی", "");
            #endregion
            List<string> _rowNames = new List<string>();
            List<string> _colNames = new List<string>();

            foreach (string cName in this.colNames)
            {
                _colNames = AccessToData.GetDataColByName(cName);

                foreach (string rName in this.rowNames)
                {
                    _rowNames = AccessToData.GetDataColByName(rName);

                    List<Crosstab> outPut = new List<Crosstab>();

                       
                        // Row-variable values become Cases and column-variable values become
                        // caseGroup; rows blank in either column are dropped.
                        outPut = groupingData(_rowNames, _colNames, null, null);
                        allOutPut += HtmlBuilder.CrosstabTable(outPut, rName, null, true);

                        if (statistics != null && statistics.Count > 0)
                        {
                            if (statistics.Contains("McNemar"))
                            {
                                var mcNemar = new McNemar();
                                var McNemarTest = mcNemar.McNemarTest(_rowNames, _colNames);
                                // The count passed is the number of cases left after blanks are
                                // dropped, while the test itself receives the raw columns.
                                allOutPut += HtmlBuilder.MCNemar(outPut.Count , McNemarTest);
                            }
                        }
                }
            }

            DisplayOutput Output = new DisplayOutput(HtmlBuilder.getCompleteHTML(allOutPut, "", ""));

            Output.Show();
        }


        /// <summary>
        /// groupCol, and m_stdCol when m_stdName is given, are read at DataList's indexes, so they
        /// need at least DataList.Count entries. Example: values {"1","","3"} with groups
        /// {"a","b",""} give one record, group a with case 1.
        /// </summary>
        private List<Crosstab> groupingData(List<string> DataList, List<string> groupCol, List<string> m_stdCol ,string m_stdName)
        {
            Crosstab outPut;
            List<Crosstab> _outPut = new List<Crosstab>();
            for (int i = 0; i < DataList.Count; i++)
            {
                if (groupCol[i] != "" && DataList[i] != "")
                {
                    outPut = new Crosstab();
                    outPut.caseGroup = groupCol[i];
                    outPut.Cases = DataList[i];
                    // m_stdCol is only read when m_stdName is non-null, so both may be null when
                    // there is no extra column.
                    if (m_stdName != null && m_stdCol.Count > 0 )
                        outPut.caseM_Std = m_stdCol[i];
                    _outPut.Add(outPut);
                }
            }
            return _outPut;
        }
        #endregion


    }
}
