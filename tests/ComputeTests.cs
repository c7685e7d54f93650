using System.Collections.Generic;
using System.Threading.Tasks;
using FarStat.Business;
using Xunit;

namespace FarStat.Tests
{
    public class ComputeTests
    {
        [Fact]
        public void Compute_evaluates_the_expression_over_the_columns_and_adds_the_new_variable()
        {
            Data.Load(("a", new[] { "1", "2", "3" }), ("b", new[] { "4", "5", "6" }));
            // As Compute's buttons build it: a name and a space, operators padded with spaces.
            string text = "a  + b  * 2\r\n";
            var computes = new Computes();

            Assert.True(computes.validation(text) && computes.validFormat(text.Trim()) && computes.CheckPranteses(text) && computes.checkvariables(text.Trim()));
            List<decimal> result = computes.calculation(text);
            AccessToData.addNewColumnToDataview("c", result);

            Assert.Equal(new List<decimal> { 9, 12, 15 }, result);
            Assert.Equal(new List<string> { "9", "12", "15" }, AccessToData.GetDataColByName("c"));
        }

        [Fact]
        public void Compute_checks_reject_bad_characters_operators_parentheses_and_names()
        {
            Data.Load(("a", new[] { "1" }), ("b", new[] { "2" }));
            var computes = new Computes();

            Assert.False(computes.validation("a  + b;"));
            Assert.False(computes.validFormat("a  + * b"));
            Assert.True(computes.validFormat("( - a  )"));
            Assert.False(computes.CheckPranteses("( a  + b"));
            Assert.False(computes.checkvariables("a  + zz"));
            Assert.True(computes.checkvariables("a  + 2.5"));
            // ** is one operator; comparison and logic operators cannot be evaluated.
            Assert.True(computes.validFormat("a  ** 2"));
            Assert.False(computes.validation("a  < 2"));
        }

        // A fault in the operator stack makes calculation loop for ever: the timeout turns that into a failure.
        [Fact(Timeout = 10000)]
        public async Task Compute_follows_precedence_parentheses_and_negative_numbers()
        {
            Data.Load(("a", new[] { "1", "2" }), ("b", new[] { "4", "6" }));
            await Task.Run(() =>
            {
                Assert.Equal(new List<decimal> { -10, -16 }, new Computes().calculation("( a  + b  ) * - 2"));
                Assert.Equal(new List<decimal> { 2, 4 }, new Computes().calculation("a  + b  / 2 - 1"));
                // Equal priorities from left to right, three priorities in a row, ** as one operator.
                Assert.Equal(new List<decimal> { -4, -5 }, new Computes().calculation("a  - b  - 1"));
                Assert.Equal(new List<decimal> { 2 }, new Computes().calculation("100 / 10 / 5"));
                Assert.Equal(new List<decimal> { -63, -214 }, new Computes().calculation("a  - b  * b  ** 2"));
                // A constant or a group on the left keeps its place; a group of one value is used once.
                Assert.Equal(new List<decimal> { 9, 8 }, new Computes().calculation("10 - a "));
                Assert.Equal(new List<decimal> { 1, 2 }, new Computes().calculation("( a  * b  ) / b "));
                Assert.Equal(new List<decimal> { -4, -5 }, new Computes().calculation("( a  ) - ( b  + 1 )"));
            });
        }
    }
}
