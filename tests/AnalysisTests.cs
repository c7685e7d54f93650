/*
 * These tests run each analysis through the Output method its dialog calls. Each one loads columns
 * with Data.Load and then looks for expected table rows among those that Data.Rows gives for
 * DisplayOutput.Html, each expected row written as its cells joined by "|". Several facts reload
 * data and rerun the analysis to cover blanks, ties, ordering and edge cases.
 */
using System.Collections.Generic;
using FarStat.Business;
using FarStat.Presentation;
using Xunit;

namespace FarStat.Tests
{
    /// <summary>
    /// Each analysis as its dialog's OK button starts it, read from the HTML handed to the output
    /// window. Expected figures were worked out with scipy; the output writes "/" for the decimal point.
    /// </summary>
    public class AnalysisTests
    {
        /// <summary>
        /// These are seven cases with sum 18, so the mean is 18/7 ≈ 2.571. The squared deviations
        /// total 9.714, and dividing by n − 1 = 6 gives a standard deviation of √1.619 ≈ 1.27.
        /// Value 2 occurs three times.
        /// </summary>
        private static readonly string[] X = { "3", "1", "2", "2", "5", "3", "2" };

        [Fact]
        public void Frequencies_of_one_variable()
        {
            Data.Load(("x", X));

            new Output(new List<string> { "x" }).WriteOutput(true, "", "");

            List<string> rows = Data.Rows(DisplayOutput.Html);
            Assert.Contains("N|معتبر|7", rows);
            Assert.Contains("|نامعتبر|0", rows);
            // The cells are value, count, percent, valid percent and cumulative percent: value 1
            // is 1 case of 7, or 14.29%, and value 2 raises the cumulative share to 4/7 = 57.14%.
            Assert.Contains("1|1|14/29|14/29|14/29", rows);
            Assert.Contains("2|3|42/86|42/86|57/14", rows);
            Assert.Contains("3|2|28/57|28/57|85/71", rows);
            Assert.Contains("5|1|14/29|14/29|100", rows);
            Assert.Contains("|انحراف معیار &plusmn میانگین|1/27 &plusmn 2/57||", rows);

            // A blank (system-missing) case is missing, as "." is.
            Data.Load(("x", new[] { "5", "7", "", "6", "8", "5", "9", "6", "", "7", "4", "6" }));
            new Output(new List<string> { "x" }).WriteOutput(true, "", "");
            rows = Data.Rows(DisplayOutput.Html);
            Assert.Contains("N|معتبر|10", rows);
            Assert.Contains("|نامعتبر|2", rows);
            // Percent is taken over all 12 cases (3/12 = 25), but valid percent over the 10
            // non-blank ones (3/10 = 30). The cumulative 60 counts 4, 5, 5, 6, 6, 6 out of 10.
            Assert.Contains("6|3|25|30|60", rows);

            // Values in numeric order, not text order ("10" after "9").
            Data.Load(("x", new[] { "9", "10", "9", "2" }));
            new Output(new List<string> { "x" }).WriteOutput(true, "", "");
            rows = Data.Rows(DisplayOutput.Html);
            // Here 2 comes first, so 9 (twice) brings the cumulative share to 3/4 = 75, and 10
            // closes it at 100.
            Assert.Contains("9|2|50|50|75", rows);
            Assert.Contains("10|1|25|25|100", rows);
        }

        [Fact]
        public void Frequencies_by_a_grouping_variable_with_a_mean_and_std_variable()
        {
            Data.Load(("x", X), ("g", new[] { "1", "2", "1", "2", "1", "2", "1" }), ("m", new[] { "10", "20", "30", "40", "50", "60", "70" }));

            new Output(new List<string> { "x" }).WriteOutput(true, "g", "m");

            List<string> rows = Data.Rows(DisplayOutput.Html);
            // Group g = 1 holds x = 3, 2, 5, 2 and group g = 2 holds 1, 2, 3. Each value row gives
            // a count and a percent within the first group, then within the second, so value 1 is
            // 0 of 4 and 1 of 3 = 33.333.
            Assert.Contains("موارد|1|2", rows);
            Assert.Contains("1|0|0|1|33/333", rows);
            Assert.Contains("2|2|50|1|33/333", rows);
            Assert.Contains("5|1|25|0|0", rows);
            Assert.Contains("جمع|4|100|3|100", rows);
            // Group 1 has mean 12/4 = 3 and squared deviations 0 + 1 + 4 + 1 = 6, so its standard
            // deviation is √(6/3) ≈ 1.41. Group 2 has mean 2 and standard deviation 1.
            Assert.Contains("|انحراف معیار &plusmn میانگین|1/41 &plusmn 3|انحراف معیار &plusmn میانگین|1 &plusmn 2", rows);
            // m runs from 10 to 70 in steps of 10, so the mean is 40. The squared deviations total
            // 2800, and 2800/6 gives a standard deviation of √466.7 ≈ 21.6.
            Assert.Contains("انحراف معیار &plusmn میانگین مربوط به متغیر m|21/6 &plusmn 40", rows);

            // The extra variable's mean and std are taken over the cases, repeated values included, blanks left out.
            Data.Load(("g", new[] { "1", "1", "1", "2", "2", "2", "2", "1" }), ("v", new[] { "5", "5", "7", "6", "6", "6", "9", "5" }),
                      ("w", new[] { "3", "3", "4", "2", "2", "5", "5", "" }));
            new Output(new List<string> { "v" }).WriteOutput(true, "g", "w");
            // The seven non-blank w values 3, 3, 4, 2, 2, 5, 5 have mean 24/7 ≈ 3.43 and standard
            // deviation ≈ 1.27, and the repeats count each time.
            Assert.Contains("انحراف معیار &plusmn میانگین مربوط به متغیر w|1/27 &plusmn 3/43", Data.Rows(DisplayOutput.Html));

            // A case marked missing (".") has no row and is not in the total; a "." of w is left out.
            Data.Load(("g", new[] { "1", "1", "2", "2" }), ("v", new[] { "5", ".", "5", "6" }), ("w", new[] { "3", ".", "4", "5" }));
            new Output(new List<string> { "v" }).WriteOutput(true, "g", "w");
            rows = Data.Rows(DisplayOutput.Html);
            Assert.Contains("5|1|100|1|50", rows);
            Assert.Contains("جمع|1|100|2|100", rows);
            // Dropping the second case leaves group 1 with one case, and only w = 3, 4, 5 remain,
            // with mean 4 and standard deviation 1.
            Assert.Contains("انحراف معیار &plusmn میانگین مربوط به متغیر w|1 &plusmn 4", rows);
        }

        [Fact]
        public void Crosstabs_with_McNemar_chosen()
        {
            Data.Load(("a", new[] { "1", "1", "2", "2", "1", "2", "1" }), ("b", new[] { "1", "2", "2", "1", "2", "2", "2" }));

            new Output(new List<string> { "b" }, new List<string> { "a" }).WriteCrosstab(new List<string> { "McNemar" });

            List<string> rows = Data.Rows(DisplayOutput.Html);
            // Rows are values of a and columns are values of b. a = 1 meets b = 1 once and b = 2
            // three times; 1 of the 2 cases with b = 1 is 50%, and 3 of the 5 with b = 2 is 60%.
            Assert.Contains("1|1|50|3|60|4|100", rows);
            Assert.Contains("2|1|50|2|40|3|100", rows);
            // The discordant cells hold 3 and 1 cases. The exact two-sided binomial p for 1 of 4
            // at one half is 2 × (1 + 4)/16 = 0.625.
            Assert.Contains("تست مک نمار||0.625", rows);
            Assert.Contains("تعداد موارد معتبر|7|", rows);

            // Two cases in each discordant cell: the two-sided exact p is capped at 1.
            Data.Load(("a", new[] { "1", "1", "2", "2", "1", "2" }), ("b", new[] { "2", "2", "1", "1", "1", "2" }));
            new Output(new List<string> { "b" }, new List<string> { "a" }).WriteCrosstab(new List<string> { "McNemar" });
            rows = Data.Rows(DisplayOutput.Html);
            Assert.Contains("|مقدار|Exact Sig(2 sided)", rows);
            // With 2 and 2 discordant cases, 2 × (1 + 4 + 6)/16 = 1.375, which is above 1 and
            // shown as 1.
            Assert.Contains("تست مک نمار||1", rows);

            // A case with a blank in either variable is not a valid case.
            Data.Load(("a", new[] { "1", "1", "1", "2", "2", "2", "1", "2", "1", "" }), ("b", new[] { "1", "2", "2", "1", "1", "2", "1", "2", "", "2" }));
            new Output(new List<string> { "b" }, new List<string> { "a" }).WriteCrosstab(new List<string> { "McNemar" });
            rows = Data.Rows(DisplayOutput.Html);
            Assert.Contains("تست مک نمار||1", rows);
            // The last two cases each have a blank, which leaves 8 pairs with 2 discordant each
            // way, so p is again 1.
            Assert.Contains("تعداد موارد معتبر|8|", rows);
        }

        [Fact]
        public void McNemar_gives_no_value_for_a_table_that_is_not_2_by_2()
        {
            Data.Load(("a", new[] { "1", "2", "3", "1" }), ("b", new[] { "1", "2", "2", "1" }));

            new Output(new List<string> { "b" }, new List<string> { "a" }).WriteCrosstab(new List<string> { "McNemar" });

            // a takes three values, so the cell after the McNemar label stays empty.
            Assert.Contains("تست مک نمار||", Data.Rows(DisplayOutput.Html));
        }

        [Fact]
        public void One_sample_t_test()
        {
            Data.Load(("p", new[] { "10", "12", "9", "15", "20", "8", "11" }));

            new Output(new List<string> { "p" }).WriteOneSampleTTestOutPut(10);

            List<string> rows = Data.Rows(DisplayOutput.Html);
            // The mean is 85/7 ≈ 12.143 and the standard deviation 4.14, so the standard error is
            // 4.14/√7 ≈ 1.565.
            Assert.Contains("p|7|12/143|4/14|1/565", rows);
            // t = (12.143 − 10)/1.565 ≈ 1.369 on 6 degrees of freedom, with a two-sided p of 0.22
            // and a mean difference of 2.143. The dashed cells are expected exactly as written.
            Assert.Contains("p|1/369|6|0/22|2/143|----|-----", rows);
        }

        [Fact]
        public void One_sample_t_test_leaves_blank_values_out()
        {
            Data.Load(("x", new[] { "5", "7", "", "6", "8", "5", "9", "6", "", "7", "4", "6" }));

            new Output(new List<string> { "x" }).WriteOneSampleTTestOutPut(6);

            List<string> rows = Data.Rows(DisplayOutput.Html);
            // The ten non-blank values sum to 63, giving mean 6.3, standard deviation 1.494 and
            // standard error 1.494/√10 ≈ 0.473. Then t = 0.3/0.473 ≈ 0.635 on 9 degrees of
            // freedom.
            Assert.Contains("x|10|6/3|1/494|0/473", rows);
            Assert.Contains("x|0/635|9|0/541|0/3|----|-----", rows);
        }

        [Fact]
        public void One_sample_Kolmogorov_Smirnov_test_on_unsorted_tied_and_blank_values()
        {
            Data.Load(("d", new[] { "-2", "0", "-3", "3", "8", "-4", "-1" }));

            new Output(new List<string> { "d" }).WriteOneSampleK_S();

            List<string> rows = Data.Rows(DisplayOutput.Html);
            Assert.Contains("تعداد|7", rows);
            Assert.Contains("پارامترهای نرمال|میانگین انحراف معیار|0/143 4/14", rows);
            Assert.Contains("بیشترین تفاوت|مطلق مثبت منفی|0/228 0/228 0/159", rows);
            // These d values are the t test's p values less 12, so the standard deviation of 4.14
            // carries over. Z is D times √N: 0.228 × √7 ≈ 0.603.
            Assert.Contains("Z کولموگروف اسمینوروف|0/603", rows);
            Assert.Contains("Asymp. Sig. 2 tailed|0/86", rows);

            // Tied values (t), and blank cases (b) that count in neither N nor Fn.
            Data.Load(("t", new[] { "3", "4", "2", "3", "5", "4", "3", "1", "4", "3", "2", "4" }),
                      ("b", new[] { "5", "7", "", "6", "5", "8", "6", "7", "4", "", "6", "9" }));
            new Output(new List<string> { "t", "b" }).WriteOneSampleK_S();
            rows = Data.Rows(DisplayOutput.Html);
            Assert.Contains("بیشترین تفاوت|مطلق مثبت منفی|0/191 0/144 0/191", rows);
            // For the tied variable t, Z = 0.191 × √12 ≈ 0.66. For b, only the 10 non-blank cases
            // count, so Z = 0.18 × √10 ≈ 0.57.
            Assert.Contains("Z کولموگروف اسمینوروف|0/66", rows);
            Assert.Contains("Asymp. Sig. 2 tailed|0/776", rows);
            Assert.Contains("تعداد|10", rows);
            Assert.Contains("بیشترین تفاوت|مطلق مثبت منفی|0/18 0/18 0/12", rows);
            Assert.Contains("Z کولموگروف اسمینوروف|0/568", rows);
            Assert.Contains("Asymp. Sig. 2 tailed|0/904", rows);

            // A variable whose cases are all blank has no D to take.
            Data.Load(("e", new[] { "", "", "" }));
            new Output(new List<string> { "e" }).WriteOneSampleK_S();
            rows = Data.Rows(DisplayOutput.Html);
            Assert.Contains("تعداد|0", rows);
            // With no values the count is 0 and all three differences show as 0.
            Assert.Contains("بیشترین تفاوت|مطلق مثبت منفی|0 0 0", rows);
        }

        [Fact]
        public void Wilcoxon_test_of_pairs_with_tied_and_zero_differences()
        {
            Data.Load(("p", new[] { "10", "12", "9", "15", "20", "8", "11" }), ("q", new[] { "12.5", "11", "14", "18", "27", "9.5", "17" }),
                      ("x", X), ("m", new[] { "10", "20", "30", "40", "50", "60", "70" }));

            new Output().WriteWilcoxonTest(new List<string> { "p", "x" }, new List<string> { "q", "m" });

            List<string> rows = Data.Rows(DisplayOutput.Html);
            // The differences q − p are 2.5, −1, 5, 3, 7, 1.5, 6. The single negative one is the
            // smallest in size and takes rank 1. The six positive ones hold ranks 2 to 7, with sum
            // 27 and mean 4.5.
            Assert.Contains("q - p ردیف های منفی ردیف های مثبت تساوی ها مجموع|1 6 0 7|1 4/5|1 27", rows);
            Assert.Contains("m - x ردیف های منفی ردیف های مثبت تساوی ها مجموع|0 7 0 7|0 4|0 28", rows);
            // Z comes from the negative-rank sum: (1 − 7·8/4)/√(7·8·15/24) = (1 − 14)/√35 ≈
            // −2.197. For m − x every rank is positive, so Z = (0 − 14)/√35 ≈ −2.366.
            Assert.Contains("Z|-2/197|-2/366", rows);
            Assert.Contains("asymp.Sig. 2-tailed|0/028|0/018", rows);

            // Tied differences keep their average rank; zero differences are ties, not ranks.
            Data.Load(("pre", new[] { "10", "12", "8", "15", "11", "14", "9", "13", "7", "16" }),
                      ("post", new[] { "14", "13.5", "11", "16.2", "17.5", "12.5", "15.8", "19", "9.5", "22" }),
                      ("score", new[] { "12.5", "15", "9.25", "20", "17", "11", "14", "13", "18.5", "16" }),
                      ("u", new[] { "1", "2", "3", "4", "5", "0", "0", "0", "0", "0" }), ("v", new[] { "0", "0", "0", "0", "0", "5", "0", "0", "0", "0" }));
            new Output().WriteWilcoxonTest(new List<string> { "pre", "score", "u" }, new List<string> { "post", "pre", "v" });
            rows = Data.Rows(DisplayOutput.Html);
            // In post − pre, +1.5 and −1.5 tie for ranks 2 and 3, so each takes 2.5. The negative
            // sum is therefore 2.5, and the positive sum is 55 − 2.5 = 52.5 over 9 ranks.
            Assert.Contains("post - pre ردیف های منفی ردیف های مثبت تساوی ها مجموع|1 9 0 10|2/5 5/833|2/5 52/5", rows);
            // pre − score has two zero differences, which count as ties and get no rank. Of the 8
            // ranked differences, +3 ties with −3 at 3.5, so the positive sum is 3.5 and the
            // negative sum is 36 − 3.5 = 32.5, with mean 32.5/7 ≈ 4.643.
            Assert.Contains("pre - score ردیف های منفی ردیف های مثبت تساوی ها مجموع|7 1 2 10|4/643 3/5|32/5 3/5", rows);
            // In v − u, −1 to −5 sit beside one +5, and the two differences of size 5 share rank
            // 5.5. The four zero pairs are ties.
            Assert.Contains("v - u ردیف های منفی ردیف های مثبت تساوی ها مجموع|5 1 4 10|3/1 5/5|15/5 5/5", rows);
            // Z follows the negative-rank sum, so it is positive when negative ranks outweigh the
            // expected sum: 32.5 against 8·9/4 = 18 for pre − score.
            Assert.Contains("Z|-2/552|2/035|1/051", rows);
            Assert.Contains("asymp.Sig. 2-tailed|0/011|0/042|0/293", rows);

            // A pair with a blank in either variable is left out.
            Data.Load(("first", new[] { "10", "12", "", "15", "11", "14", "9", "13", "7", "16" }),
                      ("second", new[] { "14", "13.5", "11", "16.2", "17.5", "12.5", "", "19", "9.5", "22" }));
            new Output().WriteWilcoxonTest(new List<string> { "first" }, new List<string> { "second" });
            rows = Data.Rows(DisplayOutput.Html);
            // The third and the seventh pairs each have a blank, which leaves 8 pairs.
            Assert.Contains("second - first ردیف های منفی ردیف های مثبت تساوی ها مجموع|1 7 0 8|2/5 4/786|2/5 33/5", rows);
            Assert.Contains("Z|-2/176", rows);
            Assert.Contains("asymp.Sig. 2-tailed|0/03", rows);

            // Equal rank sums: Z 0 and p 1.
            Data.Load(("e", new[] { "3", "5", "4", "6" }), ("f", new[] { "4", "4", "5", "5" }));
            new Output().WriteWilcoxonTest(new List<string> { "e" }, new List<string> { "f" });
            rows = Data.Rows(DisplayOutput.Html);
            // The differences f − e are 1, −1, 1, −1, all at rank 2.5, so each sum is 5, which
            // equals the expected 4·5/4.
            Assert.Contains("Z|0", rows);
            Assert.Contains("asymp.Sig. 2-tailed|1", rows);
        }
    }
}
