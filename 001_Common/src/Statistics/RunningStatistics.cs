using System;

namespace Statistics
{
    /// <summary>
    /// Class RunningStatistics implements an aggregate function wrapper.
    /// Calculates aggregate values over the values passed to it.
    /// </summary>
    internal class RunningStatistics
    {
        private double sumSq;

        private double sum;
        private double min;

        private double max;
        private double count;

        /// <summary>
        /// When false, null and strings count as 0 and booleans as 1 or 0; when true they are
        /// skipped because they never become a double.
        /// </summary>
        private bool enableTypeCoercion;

        /// <summary>
        /// Constructs a new instance of this class.
        /// </summary>
        public RunningStatistics(bool enableTypeCoercion)
        {
            this.enableTypeCoercion = enableTypeCoercion;
        }

        public RunningStatistics()
        {
        }

        /// <summary>
        /// Aggregate Expression Function Evaluator
        /// </summary>
        /// <param name="expr"></param>
        public void AddExpression(Common.Util.CalcEngine.Expression expr)
        {
            // Enumerable expressions add each element; anything else adds its single evaluated
            // result.
            var el = expr as System.Collections.IEnumerable;
            if (el != null)
            {
                //Iterade through each element
                foreach (object o in el)
                {
                    AddValue(o);
                }
            }
            else
            {
                AddValue(expr.Evaluate());
            }
        }

        /// <summary>
        /// Performs a specified aggregate operation (such as sum, product, etc) on a given element
        /// </summary>
        /// <param name="value"></param>
        public void AddValue(object value)
        {
            //Check if type coercion is allowed
            if (!enableTypeCoercion)
            {
                //type cast
                if (value == null || value is string)
                {
                    value = 0;
                }

                if (value is bool)
                {
                    value = (Boolean) value ? 1 : 0;
                }
            }

            //Check type cast
            if (value != null)
            {
                // All numeric types, and Char, are converted to double so one accumulation path
                // handles them.
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Char:
                        // Convert has no Char to Double conversion, so the character code is taken.
                        value = (double)(char)value;
                        break;
                    case TypeCode.Byte:
                    case TypeCode.SByte:
                    case TypeCode.UInt16:
                    case TypeCode.UInt32:
                    case TypeCode.UInt64:
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                    case TypeCode.Int64:
                    case TypeCode.Single:
                    case TypeCode.Double:
                    case TypeCode.Decimal:
                        value = Convert.ChangeType(value, typeof (double), System.Globalization.CultureInfo.CurrentCulture);
                        break;
                    default:
                        break; //do nothing
                }
            }

            if (value is double)
            {
                var val = (double) value;
                sum += val;
                sumSq += (val*val);
                count++;

                // The first value sets both min and max, so their initial zero never leaks into
                // the result.
                if (count == 1 || val < min)
                {
                    min = (double) value;
                }

                if (count == 1 || val > max)
                {
                    max = (double) value;
                }
            }
        }

        /// <summary>
        /// Gets the number of values passed to this Aggregate function
        /// </summary>
        /// <returns></returns>
        public double GetCount()
        {
            return count;
        }

        /// <summary>
        /// Gets the Sum of all values passed to this Aggregate function
        /// </summary>
        /// <returns></returns>
        public double GetSum()
        {
            return sum;
        }

        /// <summary>
        /// Gets the Average of all values passed to this Aggregate function
        /// </summary>
        /// <returns></returns>
        public double GetMean()
        {
            // With no values this is 0 divided by 0 and returns NaN; min, max and range stay 0.
            return sum/count;
        }

        /// <summary>
        /// Gets the Smalles value passed to this aggregate function.
        /// </summary>
        /// <returns>Min Value</returns>
        public double GetMin()
        {
            return min;
        }

        /// <summary>
        /// Gets the Largest value passed to this aggregate function.
        /// </summary>
        /// <returns>Max Value</returns>
        public double GetMax()
        {
            return max;
        }

        /// <summary>
        /// Gets the Range (Largest - Smallest) value passed to this aggregate function.
        /// </summary>
        /// <returns>Range</returns>
        public double GetRange()
        {
            return max - min;
        }

        /// <summary>
        /// Gets the Variance
        /// </summary>
        /// <returns>Variance</returns>
        public double GetVariance()
        {
            // Population variance as the mean of squares minus the squared mean; for 2 and 4 it is
            // 10 minus 9, giving 1.
            return count <= 1 ? 0 : (sumSq/count) - Math.Pow(GetMean(), 2);
        }

        /// <summary>
        /// Gets the Standard Deviation
        /// </summary>
        /// <returns>Standard Deviation</returns>
        public double GetStandardDeviation()
        {
            return count <= 1 ? 0 : Math.Sqrt((sumSq/count) - Math.Pow(GetMean(), 2));
        }

        /// <summary>
        /// Gets the Sample Variance
        /// </summary>
        /// <returns>Sample Variance</returns>
        public double GetSampleVariance()
        {
            // Scales the population variance by count over count minus 1; for 2 and 4 this gives
            // 2.
            return count <= 1 ? 0 : ((sumSq/count) - Math.Pow(GetMean(), 2))*count/(count - 1);
        }

        /// <summary>
        /// Gets the Sample Standard Deviation
        /// </summary>
        /// <returns>Sample Standard Deviation</returns>
        public double GetSampleStandardDeviation()
        {
            return count <= 1 ? 0 : Math.Sqrt(((sumSq/count) - Math.Pow(GetMean(), 2))*count/(count - 1));
        }

        /// <summary>
        /// Registers the aggregates these getters stand for: COUNT, SUM, AVERAGE, MIN, MAX, RANGE,
        /// VAR and STDEV (sample) over their arguments, skipping values that are not numbers.
        /// </summary>
        public static void RegisterStatisticalFunctions(Common.Util.CalcEngine.CalcEngine c)
        {
            c.RegisterFunction("COUNT", 1, int.MaxValue, p => Aggregate(p).GetCount());
            c.RegisterFunction("SUM", 1, int.MaxValue, p => Aggregate(p).GetSum());
            c.RegisterFunction("AVERAGE", 1, int.MaxValue, p => Aggregate(p).GetMean());
            c.RegisterFunction("MIN", 1, int.MaxValue, p => Aggregate(p).GetMin());
            c.RegisterFunction("MAX", 1, int.MaxValue, p => Aggregate(p).GetMax());
            c.RegisterFunction("RANGE", 1, int.MaxValue, p => Aggregate(p).GetRange());
            c.RegisterFunction("VAR", 1, int.MaxValue, p => Aggregate(p).GetSampleVariance());
            c.RegisterFunction("STDEV", 1, int.MaxValue, p => Aggregate(p).GetSampleStandardDeviation());
        }

        private static RunningStatistics Aggregate(System.Collections.Generic.List<Common.Util.CalcEngine.Expression> parms)
        {
            var stats = new RunningStatistics(true);
            foreach (var e in parms)
            {
                stats.AddExpression(e);
            }
            return stats;
        }
    }
}
