/*
 * Builds HTML report strings for statistical results by plain string concatenation, with a
 * right-to-left layout and Persian labels. Callers build fragments with the table methods and pass
 * them to getCompleteHTML, which wraps them in the doctype, the shared stylesheet and a selectText
 * script. Each table fragment sits in an element whose onclick calls selectText with that
 * element's own id, so a click selects the table for copying. Numbers are rounded with Math.Round,
 * turned into text with ToString, and then every '.' is replaced by '/'. The cross-tab builders
 * overwrite the static AMean and Std properties as they compute each group's statistics.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using FarStat.Business;
using static FarStat.Business.Output;

#endregion

namespace FarStat.Presentation
{
    /// <summary>
    /// Stateless apart from the styles string and the AMean and Std properties, so every method
    /// returns a new string and callers join the pieces in order.
    /// </summary>
    public static class HtmlBuilder
    {
        /// <summary>
        /// Holds the last mean written by CrosstabTable or CrossTab: the mean of the last group, or
        /// of the extra variable when that row is rendered. CommonTable and FrequencyTable use
        /// locals or parameters of the same names and leave these untouched.
        /// </summary>
        public static double AMean { get; set; }
        public static double Std { get; set; }
        /// <summary>
        /// Read by begin_HTML when it is called, so set_styles must run before getCompleteHTML for
        /// a replacement stylesheet to take effect.
        /// </summary>
        private static string styles = 
            "@font-face { font-family: Gandom; src: url('Gandom.ttf');}" +
            "html{direction: rtl; font-size:15px; margin: 10px;font-family:Gandom;}" +
            "body {font: normal medium/1.4 tahoma;}" +
            "table {border-collapse: collapse;width: 100;}" +
            "th, td {padding: 0.25rem;text-align: right;border: 1px solid #ccc;}" +
            "tbody tr:nth-child(odd) { background: #eee;}" + "";

        /// <summary>
        /// Wraps the text in a paragraph with an inline style attribute; with the default empty
        /// style the output still carries style=''. The heading helpers below follow the same
        /// pattern for h1 to h6.
        /// </summary>
        public static string P(string word, string style = "")
        {
            word = @"<p style='" + style + @"'>" + word + @"</p>";
            return word;
        }

        public static string H1(string word, string style = "")
        {
            word = @"<h1 style='" + style + @"'>" + word + @"</h1>";
            return word;
        }

        public static string H2(string word, string style = "")
        {
            word = @"<h2 style='" + style + @"'>" + word + @"</h2>";
            return word;
        }

        public static string H3(string word, string style = "")
        {
            word = @"<h3 style='" + style + @"'>" + word + @"</h3>";
            return word;
        }

        public static string H4(string word, string style = "")
        {
            word = @"<h4 style='" + style + @"'>" + word + @"</h4>";
            return word;
        }

        public static string H5(string word, string style = "")
        {
            word = @"<h5 style='" + style + @"'>" + word + @"</h5>";
            return word;
        }

        public static string H6(string word, string style = "")
        {
            word = @"<h6 style='" + style + @"'>" + word + @"</h6>";
            return word;
        }

        /// <summary>
        /// Returns only the opening tag followed by the text; the caller must append end_DIV to
        /// close it. The optionaldata parameter is not used in the output.
        /// </summary>
        public static string begin_DIV(string word, string id = "", string _class = "", string optionaldata = "")
        {
            word = @"<div id='" + id + @"' class='" + _class + @"'>" + word;
            return word;
        }

        public static string end_DIV()
        {
            return @"</div>";
        }

        public static string get_styles()
        {
            return styles;
        }

        /// <summary>
        /// Replaces the whole default stylesheet, not just part of it; begin_HTML's style argument
        /// is appended after whatever this stores.
        /// </summary>
        public static void set_styles(string _style)
        {
            styles = _style;
        }

        /// <summary>
        /// The extra style is appended after the shared stylesheet, so its rules come later in the
        /// cascade, and the extra script is placed after selectText inside the same script element.
        /// The result leaves body open, so end_HTML must follow. selectText uses the older
        /// document.selection range API when it exists and otherwise selects the element through
        /// window.getSelection.
        /// </summary>
        public static string begin_HTML(string style = "", string script = "")
        {
            return "<!DOCTYPE html><html><head><meta charset='UTF-8'><meta http-equiv='X-UA-Compatible' content='IE=10' />" +
                   " <style>" + get_styles() + style + "</style>"+
                   "<script>"+   "function selectText(containerid) {"+
                   "if (document.selection) {"+
                   "var range = document.body.createTextRange();"+
                   "range.moveToElementText(document.getElementById(containerid));"+
                   "range.select();} else if (window.getSelection) {"+
                   "var range = document.createRange(); "+
                   "range.selectNode(document.getElementById(containerid));"+
                   "window.getSelection().removeAllRanges(); "+
                   "window.getSelection().addRange(range);}}" + script + "</script>"+
                   "</head><body  style=\"FontFamily:'B Lotus';\">";
        }

        public static string end_HTML()
        {
            return "</body></html>";
        }

        /// <summary>
        /// Turns each inner list into one table row and each string into a centered cell of width
        /// 80. An empty Data list gives an empty table element, because concatenating the null
        /// cellsHtml adds nothing.
        /// </summary>
        public static string Table(List<List<string>> Data)
        {
            string cellsHtml = null;
            string cell = null;
            string rowStart = "<table border=1 cellspacing=0>";
            string rowEnd = "</table>";
            string rowhtmlStart;
            string rowhtmlEnd;


            // Rows may have different lengths; each row simply gets as many cells as it has
            // strings.
            foreach (List<string> row in Data)
            {
                rowhtmlStart = "<tr>";

                // cell starts as null, and += on a null string treats it as empty, so the first
                // cell needs no special case.
                foreach (string c in row)
                {
                    cell += " <td width=80 align=center> " + c + " </td> ";
                }

                rowhtmlEnd = "</tr>";

                cellsHtml += rowhtmlStart + cell + rowhtmlEnd;
                // Resetting here keeps each row's cells from being copied into the next row.
                cell = string.Empty;
            }

            return rowStart + cellsHtml + rowEnd;
        }

        /// <summary>
        /// Assembles a full page in this order: head with styles and script, then the caller's
        /// fragment, then the closing body and html tags.
        /// </summary>
        public static string getCompleteHTML(string internalHTML = "", string _style = "", string script = "")
        {
            string res = begin_HTML(_style, script);
            
            res += internalHTML;

            res += end_HTML();

            return res;
        }

        /// <summary>
        /// CRank must hold at least two entries: index 0 goes into the first row's value cell and
        /// index 1 into the second's. A shorter list throws ArgumentOutOfRangeException.
        /// </summary>
        public static string ClassRank(List<int> CRank)
        {
            string htmlMsg = "";
            htmlMsg += "<p><b>Statistics</b></p>";
            htmlMsg += "Class Rank";
            htmlMsg += "<div dir=\"rtl\" id=\"selectableClassRank\" onclick=\"selectText('selectableClassRank')\">";
            htmlMsg += "<table style=\"width:150px;border:solid 1px;border-collapse:collapse;\">";
            htmlMsg += "<tr><td>N</td>";
            htmlMsg += "<td>معتبر</td>";
            htmlMsg += "<td style=\"border-right:solid 1px;padding-right:10px;\" >";
            htmlMsg += CRank[0].ToString();
            htmlMsg += "</td></tr>";
            htmlMsg += "<tr><td></td>";
            htmlMsg += "<td>نامعتبر</td>";
            htmlMsg += "<td style=\"border-right:solid 1px;padding-right:10px;\">" + CRank[1].ToString() + "</td>";
            htmlMsg += "</tr></table></div>";
            return htmlMsg;
        }

        /// <summary>
        /// var, Frequency, Percent, validPercent and comolativePercent are parallel lists indexed
        /// together; each must have at least var.Count entries. After the data rows come a totals
        /// row, a missing-count row, a grand-total row and a final row showing Std and mean.
        /// </summary>
        public static string FrequencyTable(string Name, List<string> var, List<int> Frequency, List<double> Percent,
            List<double> validPercent, List<double> comolativePercent, int MissingCount, double mean, double Std)
        {
            string htmlMsg = "<br/>";
            htmlMsg += "جدول فرآوانی";
            htmlMsg += "<div dir=\"rtl\" id=\"selectable\" onclick=\"selectText('selectable')\">";
            htmlMsg +="<table width='600px' class=\"TableStyle\">";
            htmlMsg += "<tr style=\"border:solid 1px;\"><th>" + Name.ToString();
            htmlMsg += "</th><th>فرآوانی</th><th>درصد</th>";
            htmlMsg += "<th>درصد معتبر</th><th>فراوانی تجمعی</th></tr>";
            double value;
            // Row i takes the label var[i] and the i-th value of each numeric list, rounding the
            // percentages to two places.
            for (int i = 0; i < var.Count; i++)
            {
                htmlMsg += "<tr>";
                try
                {
                    value = Convert.ToDouble(var[i]);
                    htmlMsg += "<td>" + var[i].Replace(".", "/") + "</td>";
                }
                catch
                {
                    htmlMsg += "<td>" + var[i] + "</td>";
                }

                htmlMsg += "<td>" + Frequency[i] + "</td>";
                htmlMsg += "<td>" + Math.Round(Percent[i], 2).ToString().Replace(".", "/") + "</td>";
                htmlMsg += "<td>" + Math.Round(validPercent[i], 2).ToString().Replace(".", "/") + "</td>";
                htmlMsg += "<td>" + Math.Round(comolativePercent[i], 2).ToString().Replace(".", "/") + "</td>";
                htmlMsg += "</tr>";
            }
            // Sums Frequency and both percentage lists. The cumulative column is left empty
            // because summing it has no meaning.
            htmlMsg += "<tr>";
            htmlMsg += "<td>جمع</td>";
            htmlMsg += "<td>" + Frequency.Sum().ToString() + "</td>";
            htmlMsg += "<td>" + Math.Round(Percent.Sum(), 2).ToString().Replace(".", "/") + "</td>";
            htmlMsg +="<td>" + Math.Round(validPercent.Sum(), 2).ToString().Replace(".", "/") + "</td>";
            htmlMsg += "<td></td>";
            htmlMsg += "</tr>";
            htmlMsg += "<tr>";
            htmlMsg += "<td>گمشده</td>";
            htmlMsg += "<td>" + MissingCount.ToString() + "</td>";
            // Shows missing cases as a share of all cases: with MissingCount 5 and frequencies
            // summing to 45, 5 / 50 * 100 = 10. The cast to double makes the division floating
            // point, so when both counts are zero the result is NaN and no exception is thrown.
            htmlMsg += "<td>" + Math.Round(((double)MissingCount/(MissingCount+Frequency.Sum())*100),2).ToString().Replace(".","/") + "</td>";
            htmlMsg += "<td></td>";
            htmlMsg += "<td></td>";
            htmlMsg += "</tr>";

            // The grand total adds the missing count to the summed frequencies, and its percentage
            // cell is the fixed text 100.
            htmlMsg += "<tr><td>جمع</td>";
            htmlMsg += "<td>" + (MissingCount+Frequency.Sum()) + "</td>";
            htmlMsg += "<td>100</td>";
            htmlMsg += "<td></td>";
            htmlMsg += "<td></td>";
            htmlMsg += "</tr>";
            
            // Std is printed first, then the plus-minus sign, then the mean. The &plusmn entity
            // has no trailing semicolon here.
            htmlMsg += "<tr style='outline: thin solid black;background-color:lightgray'><td></td><td>انحراف معیار &plusmn میانگین</td>";
            htmlMsg += "<td>" + Math.Round(Std,2).ToString().Replace(".","/")+ " &plusmn " + Math.Round(mean,2).ToString().Replace(".","/") + "</td>";
           
            htmlMsg += "<td></td>";
            htmlMsg += "<td></td>";
            htmlMsg += "</tr>";
            htmlMsg += "</table></div>";
            return htmlMsg;
        }

        /// <summary>
        /// Loads the named column itself through AccessToData instead of taking values as
        /// arguments, then shows the count, mean, standard deviation and standard error rounded to
        /// three places.
        /// </summary>
        public static string CommonTable(string name)
        {
            string htmlMsg = "<br/>";
            htmlMsg += "<div>One_Sample Statistics </div>";
            htmlMsg += "<div dir=\"rtl\" id=\"selectableCommonTable\" onclick=\"selectText('selectableCommonTable')\">";
            htmlMsg += "<table width='600px' class=\"TableStyle\">";
            htmlMsg += "<tr style=\"border:solid 1px;\">";
            htmlMsg += "<th>نام متغیر</th><th>تعداد</th><th>میانگین</th><th>انحراف معیار</th><th>std. Error Mean</th>";
            htmlMsg += "</tr>";
            htmlMsg += "<tr>";
            // Values arrive as strings; empty strings are the entries excluded from the count
            // below.
            List<string> data = AccessToData.GetDataColByName(name);
            ArithMean mean = new ArithMean();
            StdDeviation std = new StdDeviation();
            // Counts only entries that are not the empty string; null entries would still be
            // counted.
            int N = data.Count(d => d != "");
            // These locals share the names of the static AMean and Std properties and hide them,
            // so this method leaves the static values unchanged.
            double AMean =mean.Calculat_mean(data);
            double Std =std.StdDev(data,AMean);
            htmlMsg += "<td>" + name + "</td>";
            htmlMsg += "<td>" + N + "</td>";
            htmlMsg += "<td>" + Math.Round(AMean,3).ToString().Replace(".","/") + "</td>";
            htmlMsg += "<td>" + Math.Round(Std,3).ToString().Replace(".","/") + "</td>";
            htmlMsg += "<td>" + Math.Round(std.StdErrorOfMean(data, AMean),3).ToString().Replace(".","/") + "</td>";
            htmlMsg += "</tr>";
            htmlMsg += "</table>";
            htmlMsg += "</div>";
            return htmlMsg;
        }

        /// <summary>
        /// Renders a four-row table: a title row, two header rows built with rowspan and colspan,
        /// and one data row. t, the p value and the mean difference are rounded to three places,
        /// and df is printed as given.
        /// </summary>
        public static string oneSampleTTest(string name, double t, int df, double pvalue, double meanDiff)
        {
            string htmlMsg = "<br/>";
            htmlMsg += "<br/>";
            htmlMsg += "<div>One_Sample Test</div>";
            htmlMsg += "<br/>";
            htmlMsg += "<div dir=\"rtl\" id=\"selectableOneSampleTTest\" onclick=\"selectText('selectableOneSampleTTest')\">";
            htmlMsg += "<table width='800px' class=\"TableStyle\">";
            htmlMsg += "<tr style=\"border:solid 1px;\">";
            // The empty first cell spans the three header rows so the variable name in the data
            // row lines up beneath it.
            htmlMsg += "<td rowspan=\"3\"></td>";
            htmlMsg += "<td colspan=\"6\" align =\"center\">مقدار تست (Test Value)</td>";
            htmlMsg += "</tr>";
            htmlMsg += "<tr>";
            htmlMsg += "<td align =\"center\" rowspan =\"2\">t</td>";
            htmlMsg += "<td align =\"center\" rowspan =\"2\">df</td>";
            htmlMsg += "<td align =\"center\" rowspan =\"2\">Sig. 2-tailed</td>";
            htmlMsg += "<td align =\"center\" rowspan =\"2\">Mean Difference</td>";
            htmlMsg += "<td colspan = \"2\" align =\"center\">";
            htmlMsg += "95% confidence interval of difference";
            htmlMsg += "</td>";
            htmlMsg += "</tr>";
            htmlMsg += "<tr>";
            htmlMsg += "<td align =\"center\">";
            htmlMsg += "lower";
            htmlMsg += "</td>";
            htmlMsg += "<td align =\"center\">";
            htmlMsg += "upper";
            htmlMsg += "</td>";
            htmlMsg += "</tr>";
            htmlMsg += "<tr>";
            htmlMsg += "<td align =\"center\"> " + name + "</td>";
            htmlMsg += "<td align =\"center\">" + Math.Round(t,3).ToString().Replace(".","/") + "</td>";
            htmlMsg += "<td align =\"center\"> " + df + "</td>";
            htmlMsg += "<td align =\"center\">" + Math.Round(pvalue,3).ToString().Replace(".","/") + "</td>";
            htmlMsg += "<td align =\"center\">" + Math.Round(meanDiff,3).ToString().Replace(".","/") + "</td>";
            // The two confidence-interval cells are fixed dash placeholders; no bounds are
            // computed here.
            htmlMsg += "<td align =\"center\">----</td>";
            htmlMsg += "<td align =\"center\">-----</td>";
            htmlMsg += "</tr>";
            htmlMsg += "</table>";
            htmlMsg += "</div>";
            return htmlMsg;
        }

        /// <summary>
        /// Draws two tables for paired comparisons. The first has one row per pair, with negative,
        /// positive, tie and total lines stacked using br tags. The second has one column per pair,
        /// holding its Z and p values. posList[i] and negList[i] are read at indexes 0 to 2, so
        /// each inner list needs at least three entries.
        /// </summary>
        public static string Wilcoxon(List<string> firstPairS, List<string> secPairS, List<List<double>> posList,
            List<List<double>> negList, List<int> tieN, List<double> zvalue, List<double> pvalue)
        {
            string htmlMsg = "<br/>";
            htmlMsg += "<br/>";
            htmlMsg += "<div dir=\"rtl\"><b>ردیف ها</b></div>";
            htmlMsg += "<div dir=\"rtl\">";
            htmlMsg += "<table width='500px' class=\"TableStyle\"  id=\"selectableWilcoxon\" onclick=\"selectText('selectableWilcoxon')\">";
            htmlMsg += "<tr style=\"border:solid 1px;\">";
            htmlMsg += "<td colspan=\"2\"></td>";
            htmlMsg += "<td>تعداد</td>";
            htmlMsg += "<td>میانگین ردیف</td>";
            htmlMsg += " <td>مجموع ردیف ها</td>";
            htmlMsg += "</tr>";
            // Uses the shorter of the two name lists as the pair count tc. posList, negList, tieN,
            // zvalue and pvalue must each have at least tc entries.
            int tc = firstPairS.Count;
            if (firstPairS.Count > secPairS.Count) tc = secPairS.Count;
            for (int i = 0; i < tc; i++)
            {
                // Index 0 of each inner list is read as a count. With negList[i][0] = 3,
                // posList[i][0] = 7 and tieN[i] = 2, the total is 12. The cast truncates any
                // fraction after the three values are added.
                int sum = (int)(posList[i][0] + negList[i][0] + tieN[i]);
                htmlMsg += "<tr style=\"border:solid 1px;\">";
                // Each pair is labelled as the second name minus the first. The four stacked
                // labels line up with the four stacked numbers in the next cell.
                htmlMsg += "<td colspan=\"2\">" + secPairS[i] + " - " + firstPairS[i] + "&nbsp &nbsp &nbsp &nbsp " +
                           "ردیف های منفی <br/> " +
                           "&nbsp &nbsp &nbsp &nbsp &nbsp &nbsp &nbsp &nbsp " + "ردیف های مثبت <br/>" +
                           "&nbsp &nbsp &nbsp &nbsp &nbsp &nbsp &nbsp &nbsp" + "تساوی ها <br/>" +
                           "&nbsp &nbsp &nbsp &nbsp &nbsp &nbsp &nbsp &nbsp "+"مجموع " +
                           "</td>";

                // The stacked order is negative, positive, ties, total, matching the label cell.
                htmlMsg += "<td>" + (int)negList[i][0] + "<br/>" + (int)posList[i][0] + "<br/>" +
                           tieN[i] + "<br/>" + sum + "</td>";
                // Indexes 1 and 2 are rounded to three places for the negative and positive lines
                // only. The trailing non-breaking spaces pad the tie and total lines so the
                // stacked rows stay aligned across columns.
                htmlMsg += "<td>" + Math.Round(negList[i][1],3).ToString().Replace(".","/") + "<br/>" +
                           Math.Round(posList[i][1],3).ToString().Replace(".","/") +
                           "<br/>&nbsp  <br/>&nbsp  </td>";
                htmlMsg += "<td>" + Math.Round(negList[i][2],3).ToString().Replace(".","/") + "<br/>" +
                           Math.Round(posList[i][2],3).ToString().Replace(".","/") + "<br/>&nbsp <br/>&nbsp </td>";
                htmlMsg += "</tr>";
            }
            htmlMsg += "</table>";
            htmlMsg += "</div>";
            htmlMsg += "<br/>";
            htmlMsg += "<br/>";
            htmlMsg += "<br/>";
            htmlMsg += "<div dir=\"rtl\"><b>آمارهای مربوط به آزمون</b></div>" ;
            htmlMsg += "<div dir=\"rtl\" id=\"selectableKSTest\" onclick=\"selectText('selectableKSTest')\">";
            htmlMsg += "<table width='300px' class=\"TableStyle\">";
            htmlMsg += "<tr style=\"border:solid 1px;\">";
            htmlMsg += "<td></td>";
            // The header row and the Z and p rows each loop over the same tc pairs, so each column
            // stays matched to its pair.
            for (int i = 0; i < tc; i++)
            {
                htmlMsg += "<td align=\"center\">" + secPairS[i] + " - " + firstPairS[i] + "</td>";
            }
            htmlMsg += "</tr>";
            htmlMsg += "<tr>";
            htmlMsg += "<td>Z</td>";
            // Each value sits in a left-to-right div so that a minus sign stays on the left of the
            // number inside the right-to-left table.
            for (int i = 0; i < tc; i++)
            {
                htmlMsg += "<td><div dir=\"ltr\" align=\"center\">" + Math.Round(zvalue[i],3).ToString().Replace(".","/") + "</div></td>";
            }
            htmlMsg += "</tr>";
            htmlMsg += "<tr><td>asymp.Sig. 2-tailed</td>";
            for (int i = 0; i < tc; i++)
            {
                htmlMsg += "<td><div dir=\"ltr\" align=\"center\">" + Math.Round(pvalue[i],3).ToString().Replace(".","/") + "</div></td>";
            }
            htmlMsg += "</tr>";
            htmlMsg += "</table>";
            htmlMsg += "</div>";
            return htmlMsg;
        }

        /// <summary>
        /// Renders a single-column table for one variable: n as given, then mean, standard
        /// deviation, the three difference values, the Z value and the p value, each rounded to
        /// three places.
        /// </summary>
        public static string K_STest(string name, int n, double mean, double std, double absolute, double positive,
            double negative, double k_SZ, double pvalue)
        {
            string htmlMsg = "<br/>";
            htmlMsg += "<br/>";
            htmlMsg += "<div dir=\"rtl\"><b>آزمون کولموگروف اسمینوروف</b></div>";
            htmlMsg += "<div dir=\"rtl\" id=\"selectableKS\" onclick=\"selectText('selectableKS')\">";
            htmlMsg += "<table width='400px' class=\"TableStyle\">";
            htmlMsg += "<tr style=\"border:solid 1px;\">";
            htmlMsg += "<td colspan= \"2\"></td>";
            htmlMsg += "<td align = \"center\">" + name + "</td>";
            htmlMsg += "</tr>";
            htmlMsg += "<tr>";
            htmlMsg += "<td colspan=\"2\" align = \"right\">تعداد</td>";
            htmlMsg += "<td align = \"center\">" + n + "</td>";
            htmlMsg += "</tr>";
            htmlMsg += "<tr>";
            htmlMsg += "<td align = \"right\">پارامترهای نرمال</td>";
            htmlMsg += "<td align = \"right\">میانگین <br/> انحراف معیار</td>";
            // Mean and standard deviation share one cell, separated by br, to match the two
            // stacked labels beside them.
            htmlMsg += "<td align = \"center\">" + Math.Round(mean,3).ToString().Replace(".","/") +  "<br/>" + Math.Round(std,3).ToString().Replace(".","/") + "</td>";
            htmlMsg += "</tr>";
            htmlMsg += "<tr>";
            htmlMsg += "<td align = \"right\">بیشترین تفاوت </td>";
            htmlMsg += "<td align = \"right\">مطلق <br/> مثبت <br/> منفی</td>";
            htmlMsg += "<td align = \"center\">" + Math.Round(absolute,3).ToString().Replace(".","/") + "<br/>" + Math.Round(positive,3).ToString().Replace(".","/") + "<br/>"+
                Math.Round(negative,3).ToString().Replace(".","/")+"</td>";
            htmlMsg += "</tr>";
            htmlMsg += "<tr>";
            htmlMsg += "<td colspan =\"2\" align = \"right\">Z کولموگروف اسمینوروف </td>";
            htmlMsg += "<td align = \"center\">"+Math.Round(k_SZ,3).ToString().Replace(".","/")+"</td>";
            htmlMsg += "</tr>";
            htmlMsg += "<tr>";
            htmlMsg += "<td colspan =\"2\" align = \"right\">Asymp. Sig. 2 tailed </td>";
            htmlMsg += "<td align = \"center\">" + Math.Round(pvalue,3).ToString().Replace(".","/") + "</td>";
            htmlMsg += "</tr>";
            htmlMsg += "</table>";
            htmlMsg += "</div>";

            return htmlMsg;
        }

        /// <summary>
        /// Cross-tabulates CrossTabList: one column pair per distinct caseGroup and one row per
        /// distinct Cases value, excluding items whose Cases is ".". Each cell shows a count and
        /// its percentage of that group's valid items. isCrosstab adds total columns. A null or
        /// empty list returns only the leading br.
        /// </summary>
        public static string CrosstabTable(List<Crosstab> CrossTabList, string VarName, string extraM_Std,
            bool isCrosstab = false)
        {
            List<string> Names = new List<string>();
           
            List<double> TernFrequency = new List<double>();
            List<double> TernPercent = new List<double>();
            string htmlMsg = "<br/>";
            // Everything else, including the table's opening and closing tags, is emitted only
            // inside this branch.
            if ((CrossTabList != null) && (CrossTabList.Count > 0))
            {
                double sT = 0;
                double sP = 0;
                // A deferred query that groups by caseGroup in key order. It runs again each time
                // it is enumerated or counted below, always in the same order, so header columns
                // and data columns stay aligned.
                var Groups = from x in CrossTabList
                    group x by x.caseGroup
                    into DataGroup
                    orderby DataGroup.Key
                    select DataGroup;
               

                htmlMsg += "<div dir=\"rtl\" id=\"selectableCT\" onclick=\"selectText('selectableCT')\">";
                // Gives each group 300 pixels of table width: three groups give 900px.
                htmlMsg +="<table width='" + (300 * Groups.Count()) + @"px' class=""TableStyle"">";
                // Items whose Cases value is "." are left out of the rows. Groups still counts
                // every item, so a group whose items are all "." gets a column of zeros.
                var Cases = from x in CrossTabList
                    where x.Cases.ToString() != "."
                    group x by x.Cases
                    into DataGroup
                    orderby DataGroup.Key
                    select DataGroup;
                htmlMsg += "<tr><th>موارد</th>";
                foreach (var G in Groups)
                {
                    htmlMsg += "<th colspan=\"2\">" + G.Key.ToString().Replace(".","/") + "</th>";
                    Names.Add(G.Key.ToString());
                }
                if (isCrosstab) htmlMsg += "<th colspan=\"2\">مجموع</th>";
                htmlMsg += "</tr><tr><td>" + VarName + "</td>";
                foreach (var G in Groups)
                {
                    htmlMsg += "<td>فراوانی</td><td>درصد</td>";
                }
                if (isCrosstab) htmlMsg += "<td>فراوانی</td><td>درصد</td>";
                htmlMsg += "</tr>";

                // Each row holds the items that share one Cases value. sum and sump restart for
                // every row.
                foreach (var DataItems in Cases)
                {
                    double sum = 0;
                    double sump = 0;

                    htmlMsg += "<tr>";
                    // Splits this row's items by group in key order; Tern[0] is used only to take
                    // the row label.
                    var Tern = DataItems.Where(x => x.Cases.ToString() != ".").GroupBy(x => x.caseGroup).OrderBy(CaseGroup => CaseGroup.Key).ToList();


                    List<string> TempTernFrequency = new List<string>();


                    // A group from GroupBy always has at least one item, so this check passes and
                    // the label comes from the first item's Cases, with '.' replaced by '/'.
                    if (Tern[0].Count() > 0)
                    {
                        List<Crosstab> tmpTern = Tern[0].ToList();
                        htmlMsg += "<td>" + tmpTern[0].Cases.Replace(".","/") + "</td>";
                    }
                    // Walks the group names in header order and writes a count and a percent for
                    // each, or two zeros when this row has no items in that group.
                    foreach (string name in Names)
                    {
                        
                        var items = Tern.Where(G => G.Key.Equals(name)).ToList();
                        
                        if (items != null && items.Count > 0)
                        {
                            // The denominator counts that group's items with Cases other than ".".
                            // For example, 5 matching items out of 20 valid ones in a group gives
                            // 25 after rounding to three places.
                            int groupCount = CrossTabList.Where(da => da.caseGroup.Equals(name) && da.Cases.ToString() != ".").ToList().Count;
                            htmlMsg += "<td>" + items[0].Count() + "</td>";
                            htmlMsg += "<td>" + Math.Round((double)items[0].Count() / groupCount * 100, 3).ToString().Replace(".","/") + "</td>";
                            sum += items[0].Count();
                            // sump and the running total sP add up percentages of different
                            // groups; only the counts sum and sT reach the output.
                            sump += ((double)items[0].Count() / groupCount * 100);
                            
                        }
                        else
                        {
                            htmlMsg += "<td>0</td>";
                            htmlMsg += "<td>0</td>";
                           
                        }
                        
                    }
                    
                    sT += sum;
                    sP += sump;
                    // In the total columns the count is the row's sum across groups, and the
                    // percentage cell is always the fixed text 100.
                    if (isCrosstab)
                    {
                        htmlMsg += "<td>" + Math.Round(sum, 3) + "</td>";
                        htmlMsg += "<td>" + 100 + "</td>";
                    }
                    htmlMsg += "</tr>";
                }
                htmlMsg += "<tr><td>جمع</td>";
                // Each group's total is its count of valid items, which is also the denominator
                // used for its percentages, so its percentage is printed as 100.
                foreach (var G in Groups)
                {
                    htmlMsg += "<td>" + G.Count(x => x.Cases.ToString() != ".") + "</td>";
                    htmlMsg += "<td>" + 100 + "</td>";
                }
                if (isCrosstab)
                {
                    htmlMsg += "<td>" + Math.Round(sT, 3) + "</td>";
                    htmlMsg += "<td>" + 100 + "</td>";
                }
                htmlMsg += "</tr>";


                

                // Computes the mean and standard deviation for each group through the business
                // classes and writes them into the static AMean and Std. After the loop those
                // properties hold the last group's values.
                htmlMsg += "<tr style='outline: thin solid black;background-color:lightgray'><td></td>";
                foreach (string name in Names)
                {
                    ArithMean mean = new ArithMean();
                    // Called with the group name, so ArithMean itself picks which items of
                    // CrossTabList belong to that group.
                    AMean = mean.Calculat_mean(CrossTabList,name);
                    StdDeviation std = new StdDeviation();
                    // Passes the just-computed mean for the same group, so this call must follow
                    // Calculat_mean.
                    Std = std.StdDev(CrossTabList,AMean,name);
                    htmlMsg += "<td>انحراف معیار &plusmn میانگین</td>";
                    htmlMsg += "<td>" + Math.Round(Std,2).ToString().Replace(".","/")+ " &plusmn " + Math.Round(AMean,2).ToString().Replace(".","/") + "</td>";
                }
                if (isCrosstab)
                {
                    htmlMsg += "<td>---</td><td>---</td>";
                }
                htmlMsg += "</tr>";
                // When a name is given, adds one row with the mean and standard deviation of the
                // caseM_Std values, computed inline rather than through ArithMean and
                // StdDeviation.
                if (extraM_Std != null)
                {
                    double sum = 0;

                    double sumpow2 = 0;
                    var ExtraCases = (from x in CrossTabList
                        where x.caseM_Std != "" && x.caseM_Std != "."
                        select Convert.ToDouble(x.caseM_Std)).ToList();
                    foreach (var value in ExtraCases)
                    {
                        sum +=value;
                    }
                    // The row is added only when the values sum to more than zero. A set whose sum
                    // is zero or negative, or an empty set, produces no row and leaves AMean and
                    // Std unchanged.
                    if (sum>0)
                    {
                        AMean = sum / ExtraCases.Count;
                        foreach (var value in ExtraCases)
                        {
                            sumpow2 +=Math.Pow(value-AMean,2);
                        }
                        // Sample standard deviation with n - 1 in the denominator. For values 2, 4
                        // and 6 the mean is 4, the squared deviations sum to 8, and sqrt(8 / 2) =
                        // 2. A single value gives 0 / 0 and so NaN.
                        Std = Math.Pow((sumpow2 / (ExtraCases.Count-1)),0.5);
                        htmlMsg += "<tr style=\"outline: thin solid black;\">";
                        htmlMsg += "<td colspan=\"2\"> انحراف معیار &plusmn میانگین  مربوط به متغیر " + extraM_Std + "</td>";
                        htmlMsg += "<td>" + Math.Round(Std,2).ToString().Replace(".","/")+ " &plusmn " + Math.Round(AMean,2).ToString().Replace(".","/") + "</td>";
                        htmlMsg += "</tr>";
                    }
                }
                htmlMsg += "</table></div>";
            }
            return htmlMsg;
        }

        /// <summary>
        /// The significance arrives as ready-made text and is printed unchanged. The value column
        /// of the test row is left empty, and N fills the valid-cases row.
        /// </summary>
        public static string MCNemar(int N, string towTailedSig)
        {
            string htmlMsg = "<br/>";
            htmlMsg +=@"<div dir=""rtl"" id=""selectableMC"" onclick=""selectText('selectableMC')""><table width='"+300+@"px' class=""TableStyle"">";
            htmlMsg += "<tr><th></th><th>مقدار</th><th>Exact Sig(2 sided)</th></tr>";
            htmlMsg += "<tr><td>تست مک نمار</td><td></td><td>" + towTailedSig + "</td></tr>";
            htmlMsg += "<tr><td>تعداد موارد معتبر</td><td>" + N +"</td><td></td></tr>";
            htmlMsg += "</table></div>";
            return htmlMsg;
        }

        /// <summary>
        /// Returns only a line break; no table is built.
        /// </summary>
        public static string ChiSquer()
        {
            string htmlMsg = "<br/>";
            return htmlMsg;
        }

        /// <summary>
        /// Builds the same count-and-percent table as CrosstabTable without the optional total
        /// columns, with a fixed width of 600px. Percentages here are printed at full precision
        /// rather than rounded. It also writes the static AMean and Std in the same way.
        /// </summary>
        public static string CrossTab(List<Crosstab> CrossTabList, string VarName, string extraM_Std)
        {
            List<string> Names = new List<string>();

            List<double> TernFrequency = new List<double>();
            List<double> TernPercent = new List<double>();
            string htmlMsg = "<br/>";
            if ((CrossTabList != null) && (CrossTabList.Count > 0))
            {
                
                htmlMsg += "<div dir=\"rtl\" id=\"selectableCrT\" onclick=\"selectText('selectableCrT')\">";
                // The width does not depend on the number of groups, unlike CrosstabTable.
                htmlMsg +="<table width='600px' class=\"TableStyle\">";
                var Groups = from x in CrossTabList
                    group x by x.caseGroup
                    into DataGroup
                    orderby DataGroup.Key
                    select DataGroup;
                var Cases = from x in CrossTabList
                    where x.Cases.ToString() != "."
                    group x by x.Cases
                    into DataGroup
                    orderby DataGroup.Key
                    select DataGroup;
                htmlMsg += "<tr><th>موارد</th>";
                foreach (var G in Groups)
                {
                    htmlMsg += "<th colspan=\"2\">" + G.Key.ToString().Replace(".","/") + "</th>";
                    Names.Add(G.Key.ToString());
                }
                htmlMsg += "</tr><tr><td>" + VarName + "</td>";
                foreach (var G in Groups)
                {
                    htmlMsg += "<td>فراوانی</td><td>درصد</td>";
                }
                htmlMsg += "</tr>";


                foreach (var DataItems in Cases)
                {
                    htmlMsg += "<tr>";
                    // Same per-row grouping by caseGroup as in CrosstabTable; the row label is
                    // taken from the first group's first item.
                    var Tern = DataItems.Where(x => x.Cases.ToString() != ".").GroupBy(x => x.caseGroup).OrderBy(CaseGroup => CaseGroup.Key).ToList();
                    List<string> TempTernFrequency = new List<string>();

                    // The loop below breaks after one item, so it emits only the first item's
                    // Cases value as the row label.
                    IEnumerable<Crosstab> tern = Tern[0];

                    foreach (Crosstab t in tern)
                    {
                        htmlMsg += "<td>" + t.Cases.Replace(".","/") + "</td>";
                        break;
                    }
                    foreach (string name in Names)
                    {
                       List<IGrouping<string, Crosstab>> items = Tern.Where(G => G.Key.Equals(name)).ToList();
                        
                        if (items != null && items.Count > 0)
                        {
                            int groupCount = CrossTabList.Where(da => da.caseGroup.Equals(name) && da.Cases.ToString() != ".").ToList().Count;
                            htmlMsg += "<td>" + items[0].Count() + "</td>";
                            // Unrounded: 1 of 3 valid items prints every digit that
                            // double.ToString produces, with '.' replaced by '/'. Replace acts
                            // only on '.', so a culture whose decimal separator is a comma leaves
                            // the text as it is.
                            htmlMsg += "<td>" + ((double)items[0].Count() / groupCount * 100).ToString().Replace(".","/") + "</td>";

                        }
                        else
                        {
                            htmlMsg += "<td>0</td>";
                            htmlMsg += "<td>0</td>";
                        }
                    }
                    htmlMsg += "</tr>";
                }
                htmlMsg += "<tr><td>جمع</td>";
                foreach (var G in Groups)
                {
                    htmlMsg += "<td>" + G.Count(x => x.Cases.ToString() != ".") + "</td>";
                    htmlMsg += "<td>" + 100 + "</td>";
                }
                htmlMsg += "</tr>";
                

                htmlMsg += "<tr style='outline: thin solid black;background-color:lightgray'><td></td>";
                foreach (string name in Names)
                {
                    ArithMean mean = new ArithMean();
                    // Each pass overwrites the static AMean and Std, so after the loop they hold
                    // the last group's values, or the extra variable's values if that row is
                    // rendered below.
                    AMean = mean.Calculat_mean(CrossTabList,name);
                    StdDeviation std = new StdDeviation();
                    Std = std.StdDev(CrossTabList,AMean,name);
                    htmlMsg += "<td>انحراف معیار &plusmn میانگین</td>";
                    htmlMsg += "<td>" + Math.Round(Std,2).ToString().Replace(".","/")+ " &plusmn " + Math.Round(AMean,2).ToString().Replace(".","/") + "</td>";
                }
                htmlMsg += "</tr>";
                if (extraM_Std != null)
                {
                    double sum = 0;

                    double sumpow2 = 0;
                    // Same inline calculation as in CrosstabTable: empty and "." values are
                    // skipped, and the rest must convert to double.
                    var ExtraCases = (from x in CrossTabList
                        where x.caseM_Std != "" && x.caseM_Std != "."
                        select Convert.ToDouble(x.caseM_Std)).ToList();
                    foreach (var value in ExtraCases)
                    {
                        sum +=value;
                    }
                    if (sum>0)
                    {
                        AMean = sum / ExtraCases.Count;
                        foreach (var value in ExtraCases)
                        {
                            sumpow2 +=Math.Pow(value-AMean,2);
                        }
                        // Uses n - 1 in the denominator, so a single value gives NaN. The row
                        // appears only when the values sum to more than zero.
                        Std = Math.Pow((sumpow2 / (ExtraCases.Count-1)),0.5);
                        htmlMsg += "<tr style=\"outline: thin solid black;\">";
                        htmlMsg += "<td colspan=\"2\"> انحراف معیار &plusmn میانگین  مربوط به متغیر " + extraM_Std + "</td>";
                        htmlMsg += "<td>" + Math.Round(Std,2).ToString().Replace(".","/")+ " &plusmn " + Math.Round(AMean,2).ToString().Replace(".","/") + "</td>";
                        htmlMsg += "</tr>";
                    }
                }

                htmlMsg += "</table></div>";
            }
            return htmlMsg;
        }
    }
}
