using System;
using System.Collections.Generic;

namespace Torravo.Client.Trader.Util
{
    /// <summary>
    /// Stateless formatting and date helpers; every method is static and uses the current culture
    /// for parsing and output.
    /// </summary>
    public static class Common
    {
        #region 移除字符串末尾符号
		/// <summary>
        /// 移除字符串末尾符号
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string RemoveStr(string msg)
        {
            // Null or empty input returns null, not an empty string, so callers must handle null.
            if (string.IsNullOrEmpty(msg))
            {
                return null;
            }
            string b = msg.Remove(msg.Length - 1, 1);
            return (Convert.ToDouble(b) / 100).ToString("#0.0%");
        }
		#endregion
        
		#region 数值格式化
		/// <summary>
        /// 格式化数字
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FormatToData(float obj)
        {
            // The round trip through the default ToString keeps a float from showing binary noise;
            // 1234.5f gives "1,234.50", and negatives get a leading minus.
            return double.Parse(obj.ToString()).ToString("#,##0.00;-#,##0.00");
        }
        /// <summary>
        /// 格式化数字
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FormatToData(double obj)
        {
            return double.Parse(obj.ToString()).ToString("#,##0.00;-#,##0.00");
        }
        /// <summary>
        /// 格式化数字
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="num"> 小数点保留位数</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FormatToData(float obj, int num)
        {
            // Only 0, 1 and 2 decimals get grouping and padding; any other count falls through to
            // the plain default ToString.
            if (num == 2)
            {
                return double.Parse(obj.ToString()).ToString("#,##0.00;-#,##0.00");
            }
            else if (num == 1)
            {
                return double.Parse(obj.ToString()).ToString("#,##0.0;-#,##0.0");
            }
            else if (num == 0)
            {
                return double.Parse(obj.ToString()).ToString("#,##0;-#,##0");
            }
            else
            {
                // Unsupported decimal counts return the raw value with no thousands separators or
                // rounding.
                return obj.ToString();
            }
        }
        /// <summary>
        /// 格式化数字
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="num"> 小数点保留位数</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FormatToData(this double obj, int num)
        {
            if (num == 2)
            {
                return double.Parse(obj.ToString()).ToString("#,##0.00;-#,##0.00");
            }
            else if (num == 1)
            {
                return double.Parse(obj.ToString()).ToString("#,##0.0;-#,##0.0");
            }
            else if (num == 0)
            {
                return double.Parse(obj.ToString()).ToString("#,##0;-#,##0");
            }
            else
            {
                return obj.ToString();
            }
        }

        /// <summary>
        /// 格式化到固定小数，四舍五入
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="length">小数位数</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FormatToDecimal(float obj, int length)
        {
            // Rounds half away from zero, as 四舍五入 says, so 2.5 with 0 decimals gives "3". A
            // length outside 0 to 15 throws.
            double valueDouble = Math.Round(obj, length, MidpointRounding.AwayFromZero);
            return valueDouble.ToString();
        }


        /// <summary>
        /// 格式化到固定小数，四舍五入，并补全尾数0
        /// 20.5  ==> 20.50
        /// 20    ==> 20.00
        /// </summary>
        /// <param name="value"></param>
        /// <param name="DecimalNum">小数点后位数，默认为0</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FormatToPrice(this float value, int DecimalNum = 0)
        {
            float f = value;
            var valueStr = FormatToDecimal(f, DecimalNum);
            // Rounds first, then pads with N, so 20.5 with 2 decimals gives "20.50" and 1234 gives
            // "1,234". Parsing the rounded text back depends on the current culture matching its
            // output.
            return string.Format("{0:N" + DecimalNum + "}", Convert.ToSingle(valueStr));
        }

        /// <summary>
        /// 格式化为数值或者比率，并处理正负号
        /// 如 10 = +10.00%
        /// </summary>
        /// <param name="value"></param>
        /// <param name="isRange">比率还是数值</param>
        /// <param name="DecimalNum">小数保留位数</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FormatNumberOrRange(float value, bool isRange, int DecimalNum = 2)
        {
            float f = value;
            string symbol = "";//正负符号 + - 
            string valueStr = "";
            // Only positive values get "+"; zero gets no sign and negatives keep their own minus.
            if (f > 0)
            {
                symbol = "+";
            }
            if (isRange)
            {
                // Ratios are scaled by 100 before rounding, so 0.1 with 2 decimals gives "+10%",
                // since FormatToDecimal does not pad zeros.
                valueStr = symbol + (FormatToDecimal(f * 100, DecimalNum)) + "%";
            }
            else
            {
                //+ 0.5563252, 2 == >  + 0.56
                valueStr = symbol + FormatToDecimal(f, DecimalNum);
            }
            return valueStr;
        }

        /// <summary>
        /// 格式化符号类型的数字，去掉多余符号，如 <300，去掉<
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FormatSymbolNumber(string value)
        {
            // Strips every "<", "=" and ">" anywhere in the string, not just at the front; "<=300"
            // becomes "300". A null value throws.
            List<string> symbolList = new List<string>() { "<", "=", ">" };
            foreach (var symbol in symbolList)
            {
                value = value.Replace(symbol, "");
            }
            return value;
        }
		#endregion

		#region 是否交易日
		/// <summary>
        /// 是否为假期(周六周日)
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsHoliday(DateTime date)
        {
            // Only weekends count; public holidays are not considered.
            bool value1 = (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday);
            if (value1)
            {
                return true;
            }
            return false;
        }
		#endregion

		#region 获取上个工作日
		/// <summary>
        /// 获取上个工作日
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DateTime GetLastWorkday(DateTime curDate)
        {
            DateTime newDate = curDate;
            int days = 0;
            // Steps back at most 30 days; since a weekday is always within two steps, the loop
            // normally ends after one to three days. From Monday it returns the previous Friday.
            while (days < 30)
            {
                newDate = newDate.AddDays(-1);
                bool lastHoliday = IsHoliday(newDate);
                if (!lastHoliday)
                {
                    break;
                }
                days++;
            }
            return newDate;
        }
		#endregion

		#region 行情
		/// <summary>
		/// The latest quote of a symbol, as PriceList holds it; null before one arrives.
		/// </summary>
		public static Torravo.Client.Common.Model.SubPriceResultObject FindByStockSymbol(string symbol)
		{
			return Torravo.Client.Common.Util.PriceList.Instance().GetPrice(symbol);
		}

		/// <summary>
		/// The quote row of a symbol; null before a quote arrives.
		/// </summary>
		public static Torravo.Client.Trader.Model.SubPriceResultObjectVO GetPrice(string symbol)
		{
			var price = FindByStockSymbol(symbol);
			return price == null ? null : new Torravo.Client.Trader.Model.SubPriceResultObjectVO().ObjectTransform(price);
		}

		/// <summary>
		/// The price ticks steps of the smallest unit away: 100.5 moved 3 ticks at 2 decimals is
		/// 100.53; a negative count moves down.
		/// </summary>
		public static double InverseTick(float price, int ticks, int decimalNum)
		{
			return Math.Round(price + ticks / Math.Pow(10, decimalNum), decimalNum);
		}

		/// <summary>
		/// An amount as money, with thousands separators and two decimals: 1234.5 gives "1,234.50".
		/// </summary>
		public static string GetCurrencyPrice(this float value)
		{
			return value.ToString("N2");
		}

		/// <summary>
		/// The product combo's item: the name, then the buy price with decimalNum decimals, or
		/// missingPrice when the product has none.
		/// </summary>
		public static System.Windows.DataTemplate GetTemplate(int decimalNum, float missingPrice)
		{
			var panel = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.StackPanel));
			panel.SetValue(System.Windows.Controls.StackPanel.OrientationProperty, System.Windows.Controls.Orientation.Horizontal);
			var name = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.TextBlock));
			name.SetBinding(System.Windows.Controls.TextBlock.TextProperty, new System.Windows.Data.Binding("NameCN"));
			var price = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.TextBlock));
			price.SetValue(System.Windows.FrameworkElement.MarginProperty, new System.Windows.Thickness(8, 0, 0, 0));
			price.SetBinding(System.Windows.Controls.TextBlock.TextProperty,
				new System.Windows.Data.Binding("Buy") { StringFormat = "F" + decimalNum, TargetNullValue = missingPrice });
			panel.AppendChild(name);
			panel.AppendChild(price);
			return new System.Windows.DataTemplate { VisualTree = panel };
		}
		#endregion
    }
}
