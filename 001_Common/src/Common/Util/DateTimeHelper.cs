/*
 * Date arithmetic helpers: whole-year ages, a year/month/day breakdown of the gap between two
 * dates, whole-second differences, and an hours/minutes/seconds text.
 */
using System;

namespace Common.Util
{
    public class DateTimeHelper
    {
        /// <summary>
        /// 计算两段时间的间隔的年数
        /// </summary>
        /// <param name="BirthDay">开始时间</param>
        /// <returns>间隔年数</returns>
        public static int CalcAge(DateTime BirthDay)
        {
            return CalcAge(BirthDay, DateTime.Now);
        }

        /// <summary>
        /// 计算两段时间间隔的年数
        /// </summary>
        /// <param name="BirthDay">开始时间</param>
        /// <param name="CurDay">当前时间</param>
        /// <returns>间隔年数</returns>
        public static int CalcAge(DateTime BirthDay, DateTime CurDay)
        {
            int age = CurDay.Year - BirthDay.Year;

            // Takes off one year when the birthday has not yet come in CurDay's year: if the years
            // differ by 24 but CurDay's month and day fall before the birthday, 23 is returned.
            // AddYears maps 29 February to 28 February in non-leap years, so such a birthday
            // counts as reached only from 1 March.
            if (BirthDay > CurDay.AddYears(-age))
            {
                age--;
            }
            return age;
        }

        /// <summary>
        /// 计算两段时间间隔的年月日
        /// </summary>
        /// <param name="BirthDay">开始时间</param>
        /// <param name="CurDay">当前时间</param>
        /// <param name="year">年数</param>
        /// <param name="month">月数</param>
        /// <param name="day">天数</param>
        public static void CalcAge(DateTime BirthDay, DateTime CurDay, out int year, out int month, out int day)
        {
            DateTime curDateTime = CurDay;
            // Borrows as in column subtraction. With birth day 20 and current day 5, day is -15
            // plus the length of BirthDay's month (31 gives 16), and one month is borrowed. A
            // negative month likewise borrows 12 months from the year.
            day = curDateTime.Day - BirthDay.Day;
            if (day < 0)
            {
                int daysInMonth = DateTime.DaysInMonth(BirthDay.Year, BirthDay.Month); //计算 BirthDay 有多少天
                day = day + daysInMonth;
                curDateTime = curDateTime.AddMonths(-1);
            }

            month = curDateTime.Month - BirthDay.Month;
            if (month < 0)
            {
                month = month + 12; //计算 CurDay.AddMonths(-1) 有多少月
                curDateTime = curDateTime.AddYears(-1);
            }
            year = curDateTime.Year - BirthDay.Year;
        }

        /// <summary>
        /// 计算两段时间差，返回秒数
        /// </summary>
        /// <param name="StartTime"></param>
        /// <param name="EndTime"></param>
        /// <returns>两段时间间的秒数</returns>
        public static int DiffSeconds(DateTime StartTime, DateTime EndTime)
        {
            // The cast truncates toward zero, so 1.9 seconds gives 1. The result is negative when
            // EndTime is earlier than StartTime.
            return (int)new TimeSpan(EndTime.Ticks - StartTime.Ticks).TotalSeconds;
        }

        /// <summary>
        /// 把一个秒数转换成这一秒包括的 时:分:秒
        /// </summary>
        /// <param name="lSeconds">时间，单位是 秒</param>
        /// <param name="HourText">小时后缀</param>
        /// <param name="MinuteText">分钟后缀</param>
        /// <param name="SecondText">秒后缀</param>
        /// <returns>时间格式化的字符串</returns>
        public static string FormatTimeBySecond(long lSeconds, string HourText, string MinuteText, string SecondText)
        {
            // Example: 3725 gives 1 hour, and the 125 left give 2 minutes and 5 seconds, so the
            // text reads 1, 2 and 5 with the given suffixes. Zero parts are left out, and zero or
            // negative input yields an empty string.
            string str = "";
            int nTemp = (int)lSeconds / 3600;
            // 时
            lSeconds = lSeconds - nTemp * 3600;
            if (nTemp > 0) str = str + nTemp + HourText;
            nTemp = (int)lSeconds / 60;
            // 分
            lSeconds = lSeconds - nTemp * 60;
            if (nTemp > 0) str = str + nTemp + MinuteText;
            if (lSeconds > 0) str = str + lSeconds + SecondText;
            return str;
        }
    }
}
