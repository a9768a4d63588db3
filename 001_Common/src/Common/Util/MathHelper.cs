/*
 * Static statistics helpers over double arrays: minimum, maximum, mean, sample standard deviation,
 * coefficient of variation, and the percentage of neighbouring rises above a threshold. Min, Max
 * and Average return 0 for a null or empty array, and StdDev and PNN return 0 for fewer than two
 * values.
 */
using System;
using System.Linq;

namespace Common.Util
{
    /// <summary>
    /// 数学助手
    /// </summary>
    public class MathHelper
    {
        public static double Min(double[] values)
        {
            if (values == null || values.Length == 0)
            {
                return 0;
            }
            // Starting at double.MaxValue lets the first element replace it.
            double min = double.MaxValue;
            foreach (double value in values)
            {
                double d = (double)value;
                if (min > d)
                {
                    min = d;
                }
            }
            return min;
        }

        public static double Max(double[] values)
        {
            if (values == null || values.Length == 0)
            {
                return 0;
            }
            // Starting at double.MinValue lets the first element replace it.
            double max = double.MinValue;
            foreach (double value in values)
            {
                double d = (double)value;
                if (max < d)
                {
                    max = d;
                }
            }
            return max;
        }

        public static double Average(double[] values)
        {
            if (values == null || values.Length == 0)
            {
                return 0;
            }
            double Total = 0;
            foreach (double value in values)
            {
                double d = (double)value;
                Total += d;
            }
            // For example, {2, 4, 6} gives 12 / 3 = 4.
            return Total / values.Length;
        }

        /// <summary>
        /// 标准差
        /// </summary>
        public static double StdDev(double[] values)
        {
            // Computes the mean first, then uses the two-argument overload.
            double AvgValue = MathHelper.Average(values);
            return MathHelper.StdDev(values, AvgValue);
        }

        /// <summary>
        /// 标准差
        /// </summary>
        public static double StdDev(double[] values, double AvgValue)
        {
            // A single value returns 0, which also keeps the n - 1 divisor below from being zero.
            if (values.Length <= 1)
            {
                return 0;
            }
            double Total = 0;
            foreach (double value in values)
            {
                double d = (double)value;
                Total += (d - AvgValue) * (d - AvgValue);
            }
            // This is the sample form, dividing by n - 1. For example, {2, 4, 6} with mean 4 gives
            // squares summing to 8, then 8 / 2 = 4, and the result is 2.
            return Math.Sqrt(Total / ((double)values.Length - 1));
        }

        /// <summary>
        /// 变异系数 = 标准差 / 平均值
        /// </summary>
        public static double FluCoeff(double StdDev, double AvgValue)
        {
            // A zero mean returns 0 instead of dividing by zero.
            if (AvgValue == 0)
            {
                return 0;
            }
            return StdDev / AvgValue;
        }

        /// <summary>
        /// 相邻差值超标的百分比
        /// </summary>
        public static double PNN(double[] values, double comValue)
        {
            double num = 0;
            if (values.Length <= 1)
            {
                return num;
            }
            for (int i = 1; i < values.Length; i++)
            {
                // The difference is signed, so only rises larger than comValue count; a drop of
                // any size does not.
                if (values[i] - values[i - 1] > comValue)
                {
                    num++;
                }
            }
            // The result is a percentage of the n - 1 neighbouring pairs. For example, {10, 40,
            // 30, 80} with comValue 20 has rises of 30 and 50 counted out of 3 pairs, giving about
            // 66.7.
            return num / (values.Length - 1) * 100;
        }
    }
}
