/*
 * Draws every chart kind through BaseChart and checks the bitmap's size, and that added or
 * different data changes its pixels. It also checks that empty, zero and negative data still draw,
 * and, for two kinds, where bar pixels land. Charts pairs a factory with an adder for each kind,
 * so one theory drives types whose AddData take different arguments. Differ compares two bitmaps
 * by sampling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Common.Util.Chart;
using Xunit;

namespace Trader.Tests
{
    /// <summary>Charts draw with System.Drawing and TextRenderer: run under xvfb-run.</summary>
    public class ChartTests
    {
        private static readonly string[] Names = { "one", "two", "three" };

        /// <summary>Each chart kind, fed values and then one more item.</summary>
        public static IEnumerable<object[]> Charts()
        {
            // Each entry is a factory and an adder taking a name and a value; kinds whose AddData
            // takes something else adapt it inside the adder.
            yield return Kind(() => new BarChart(), (c, n, v) => ((BarChart)c).AddData(n, v));
            yield return Kind(() => new PieChart(), (c, n, v) => ((PieChart)c).AddData(n, v));
            yield return Kind(() => new RadarChart(), (c, n, v) => ((RadarChart)c).AddData(n, v));
            yield return Kind(() => new GLineChart(), (c, n, v) => ((GLineChart)c).AddData(n, v));
            yield return Kind(() => new LineChart(), (c, n, v) => ((LineChart)c).AddData(n, v));
            yield return Kind(() => new VLineChartBlock(), (c, n, v) => ((VLineChartBlock)c).AddData(n, v));
            // The range chart gets one colour range from 0 to 100 before any data, covering every
            // value from 20 to 75 that the tests add.
            yield return Kind(() => { var r = new VLineChartRange(); r.AddRangeColor(0, 100, "#00A000", "#D0F0D0"); return r; },
                (c, n, v) => ((VLineChartRange)c).AddData(n, v));
            // The stacked bar splits 100 into v and 100 − v, so every bar has the same total and
            // only the split changes.
            yield return Kind(() => new StackedBarChart(), (c, n, v) => ((StackedBarChart)c).AddData(n, new[] { v, 100 - v }));
            // OneBarChart takes a value only, so the name is dropped and each call gives the chart
            // one more value.
            yield return Kind(() => new OneBarChart(), (c, n, v) => ((OneBarChart)c).AddData(v));
            // The grouped bar chart gets one level before any data, and each item becomes a group
            // holding one value for that level.
            yield return Kind(() => { var m = new MBarChart(); m.AddLevel("a", "#00A0E9"); return m; },
                (c, n, v) => { var g = new MBarChart.GroupData { Name = n }; g.AddValue(v); ((MBarChart)c).AddData(g); });
            // Each item adds a period of its own name and a group with two points, v and v / 2.
            yield return Kind(() => new MLineChart(), (c, n, v) =>
            {
                var g = new MLineChart.GroupData { Name = n, LineColor = "#00A0E9" };
                g.AddValue(v);
                g.AddValue(v / 2);
                var m = (MLineChart)c;
                m.AddPeriod(n);
                m.AddData(g);
            });
        }

        private static object[] Kind(Func<BaseChart> make, Action<BaseChart, string, float> add)
        {
            return new object[] { make, add };
        }

        [Theory]
        [MemberData(nameof(Charts))]
        public void EachChartDrawsItsDataAndDrawsAgainAfterItChanges(Func<BaseChart> make, Action<BaseChart, string, float> add)
        {
            BaseChart chart = make();
            add(chart, Names[0], 20);
            add(chart, Names[1], 45);
            Bitmap first = chart.GetBitmap();
            Assert.Equal(chart.Width, first.Width);
            Assert.Equal(chart.Height, first.Height);

            // After the third item only the height is checked again; the new data must show up in
            // the pixels.
            add(chart, Names[2], 75);
            Bitmap second = chart.GetBitmap();
            Assert.Equal(chart.Height, second.Height);
            Assert.True(Differ(first, second), "the second draw shows the new data");

            // A fresh chart with 60 in place of 45 must draw differently from the first, so the
            // drawing depends on the values and not only on the count of items.
            BaseChart other = make();
            add(other, Names[0], 20);
            add(other, Names[1], 60);
            Assert.True(Differ(first, other.GetBitmap()), "other values give other pixels");
        }

        /// <summary>
        /// A change of size counts as a difference. Otherwise only every second column of every
        /// second row is compared, a quarter of the pixels, so a change touching no even-indexed
        /// pixel goes unseen.
        /// </summary>
        private static bool Differ(Bitmap a, Bitmap b)
        {
            if (a.Size != b.Size) return true;
            for (int x = 0; x < a.Width; x += 2)
                for (int y = 0; y < a.Height; y += 2)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y)) return true;
            return false;
        }

        [Fact]
        public void NoDataZerosAndLowValuesStillDraw()
        {
            // Only checks that a bitmap comes back without an exception. The cases are no data, a
            // single zero, a negative after a zero, a group whose one value is zero, and a radar
            // whose three axes are all zero.
            Assert.NotNull(new BarChart().GetBitmap());
            Assert.NotNull(new LineChart().GetBitmap());
            var bar = new BarChart();
            bar.AddData("a", 0);
            Assert.NotNull(bar.GetBitmap());
            var line = new LineChart();
            line.AddData("a", 0);
            Assert.NotNull(line.GetBitmap());
            line.AddData("b", -15);
            Assert.NotNull(line.GetBitmap());
            var groups = new MBarChart();
            groups.AddLevel("a", "#00A0E9");
            var g = new MBarChart.GroupData { Name = "a" };
            g.AddValue(0);
            groups.AddData(g);
            Assert.NotNull(groups.GetBitmap());
            var radar = new RadarChart();
            radar.AddData("a", 0);
            radar.AddData("b", 0);
            radar.AddData("c", 0);
            Assert.NotNull(radar.GetBitmap());
        }

        [Fact]
        public void OneBarEndsAtItsValue()
        {
            // The scale starts at Padding / 2 + 80 = 90 px and is 3.2 px a unit up to 100: 50 ends at 250.
            var chart = new OneBarChart { BarColor = Color.Blue, BarBackgroundColor = Color.LightBlue };
            chart.AddData(50);
            Bitmap bmp = chart.GetBitmap();
            int y = 45;
            // The two pixels sit either side of the 250 px end: bar colour before it, background
            // after. A one-pixel rounding of the end still passes.
            Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(248, y).ToArgb());
            Assert.Equal(Color.LightBlue.ToArgb(), bmp.GetPixel(252, y).ToArgb());
        }

        [Fact]
        public void ALargerValueGivesALongerBar()
        {
            var chart = new BarChart { BarColors = new[] { Color.Red } };
            chart.AddData("small", 20);
            chart.AddData("large", 80);
            Bitmap bmp = chart.GetBitmap();
            // Counts red pixels in each row that has any, from top to bottom. With bars lying
            // along the rows, a row's count is the length of the bar across it, and the first and
            // last such rows fall in the bars of 20 and 80.
            var rows = new List<int>();
            for (int y = 0; y < bmp.Height; y++)
            {
                int red = 0;
                for (int x = 0; x < bmp.Width; x++)
                    if (bmp.GetPixel(x, y).ToArgb() == Color.Red.ToArgb()) red++;
                if (red > 0) rows.Add(red);
            }
            Assert.NotEmpty(rows);
            // 80 / 20 is 4; requiring only more than 3 leaves room for bar edges and rounding.
            Assert.True(rows[rows.Count - 1] > 3 * rows[0], "the bar of 80 is about four times that of 20");
        }
    }
}
