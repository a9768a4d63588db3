/*
 * Exercises the formula engine and the chart classes from the command line. The first argument is
 * evaluated and printed. Then eleven charts of different kinds are fed the same four named values,
 * and each is saved as a PNG named after its class in the folder given second. Kinds that take
 * several values per item get values derived from the same four.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using Common.Util.CalcEngine;
using Common.Util.Chart;

namespace CommonExample
{
    /// <summary>
    /// Uses 001 as a caller would: evaluates the formula given on the command line, then draws
    /// each chart kind from a few values into PNG files in the folder given.
    /// Usage: mono CommonExample.exe "IF(1&lt;2, SUM(1,2,3), 0)" out
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Both arguments are required. With fewer, the program prints usage and returns 1
            // without evaluating anything.
            if (args.Length < 2)
            {
                Console.WriteLine("usage: CommonExample <formula> <folder>");
                return 1;
            }
            Console.WriteLine("{0} = {1}", args[0], new CalcEngine().Evaluate(args[0]));

            // CreateDirectory also succeeds when the folder already exists, so the program can be
            // rerun into the same folder.
            Directory.CreateDirectory(args[1]);
            string[] names = { "one", "two", "three", "four" };
            float[] values = { 12, 45, 30, 80 };

            var bar = new BarChart { Title = "BarChart" };
            var pie = new PieChart { Title = "PieChart" };
            var radar = new RadarChart { Title = "RadarChart" };
            var gline = new GLineChart { Title = "GLineChart" };
            var line = new LineChart { Title = "LineChart" };
            var block = new VLineChartBlock { Title = "VLineChartBlock" };
            var range = new VLineChartRange { Title = "VLineChartRange" };
            var stacked = new StackedBarChart { Title = "StackedBarChart" };
            var mbar = new MBarChart { Title = "MBarChart" };
            var mline = new MLineChart { Title = "MLineChart" };
            // Two bands, 0 to 50 and 50 to 100, each with two colours. The samples 12, 45 and 30
            // fall in the first band and 80 in the second.
            range.AddRangeColor(0, 50, "#00A000", "#D0F0D0");
            range.AddRangeColor(50, 100, "#C00000", "#F0D0D0");
            // Two levels, matching the two values each group gets in the loop: the value and half
            // of it, e.g. 45 and 22.5.
            mbar.AddLevel("low", "#00A0E9");
            mbar.AddLevel("high", "#F0A64F");
            for (int i = 0; i < names.Length; i++)
            {
                bar.AddData(names[i], values[i]);
                pie.AddData(names[i], values[i]);
                radar.AddData(names[i], values[i]);
                gline.AddData(names[i], values[i]);
                line.AddData(names[i], values[i]);
                block.AddData(names[i], values[i]);
                range.AddData(names[i], values[i]);
                // Each stacked bar is the value plus its remainder to 100, so every bar totals
                // 100: 12 gives 12 and 88.
                stacked.AddData(names[i], new[] { values[i], 100 - values[i] });
                var group = new MBarChart.GroupData { Name = names[i] };
                group.AddValue(values[i]);
                group.AddValue(values[i] / 2);
                mbar.AddData(group);
                // The names become the periods here; after the loop, one series supplies one value
                // per period.
                mline.AddPeriod(names[i]);
            }
            var series = new MLineChart.GroupData { Name = "series", LineColor = "#00A0E9" };
            foreach (float v in values)
            {
                series.AddValue(v);
            }
            mline.AddData(series);
            var one = new OneBarChart { Title = "OneBarChart" };
            // OneBarChart takes a single value; the second sample, 45, is used.
            one.AddData(values[1]);

            BaseChart[] charts = { bar, one, mbar, stacked, pie, radar, gline, mline, line, block, range };
            foreach (BaseChart chart in charts)
            {
                // Naming the file after the chart's class gives each kind its own file, such as
                // BarChart.png.
                string file = Path.Combine(args[1], chart.GetType().Name + ".png");
                chart.GetBitmap().Save(file, ImageFormat.Png);
                Console.WriteLine(file);
            }
            return 0;
        }
    }
}
