/*
 * WPF value converters that turn price flags, floating profit and change text into colours for the
 * home view. Four converters read a Red or Green flag from a price object and map it to one of two
 * fixed opaque brushes. One maps profit to a hex colour string, one reads the sign character of a
 * change value, and one returns a brush that fades from green. The profit and change converters
 * also read the shared app config colour scheme at each call, so their output follows that
 * setting. Every ConvertBack throws, so all of them are one-way only.
 */
using Torravo.Client.Trader.Util;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media.Animation;
namespace Torravo.Client.Trader.Views.Home
{
    /// <summary>
    /// Colours the buy side by mapping the price object's BuyColor flag to a brush.
    /// </summary>
    public class BuyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding must supply the whole SubPriceResultObjectVO, not one of its properties,
            // because the colour flag is read from the object itself.
            Torravo.Client.Trader.Model.SubPriceResultObjectVO subPriceResultObject = value as Torravo.Client.Trader.Model.SubPriceResultObjectVO;
            System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush();
            // default(Color) has all ARGB channels at zero, so any flag other than Red or Green
            // gives a fully transparent brush.
            brush.Color = default(System.Windows.Media.Color);
            switch (subPriceResultObject.BuyColor)
            {
                case Torravo.Client.Common.Model.SubPriceResultObject.PriceColor.Red:
                    brush.Color = (System.Windows.Media.Color.FromArgb(0xFF, 0xEB, 0x00, 0x10));
                    break;

                case Torravo.Client.Common.Model.SubPriceResultObject.PriceColor.Green:
                    brush.Color = (System.Windows.Media.Color.FromArgb(0xFF, 0x1B, 0x8F, 0x2E));
                    break;
            }
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Same mapping as BuyConverter, but it reads SellColor, so the sell side can differ from the
    /// buy side on the same price object.
    /// </summary>
    public class SellConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Torravo.Client.Trader.Model.SubPriceResultObjectVO subPriceResultObject = value as Torravo.Client.Trader.Model.SubPriceResultObjectVO;
            System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush();
            brush.Color = default(System.Windows.Media.Color);
            switch (subPriceResultObject.SellColor)
            {
                case Torravo.Client.Common.Model.SubPriceResultObject.PriceColor.Red:
                    brush.Color = (System.Windows.Media.Color.FromArgb(0xFF, 0xEB, 0x00, 0x10));
                    break;

                case Torravo.Client.Common.Model.SubPriceResultObject.PriceColor.Green:
                    brush.Color = (System.Windows.Media.Color.FromArgb(0xFF, 0x1B, 0x8F, 0x2E));
                    break;
            }
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns a hex colour string rather than a brush, taken from the FloatingProfit of either of
    /// the two accepted object types.
    /// </summary>
    public class ColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value type leaves val at 0, which falls through to the neutral colour
            // below.
            float val = 0;
            if (value is Torravo.Client.Trader.Model.AccountPositionResultObjectVO)
            {
                Torravo.Client.Trader.Model.AccountPositionResultObjectVO ac = value as Torravo.Client.Trader.Model.AccountPositionResultObjectVO;
                val = System.Convert.ToSingle(ac.FloatingProfit);
            }
            else if (value is Torravo.Client.Trader.Model.HoldDetailGroupObjectVO)
            {
                Torravo.Client.Trader.Model.HoldDetailGroupObjectVO ac = value as Torravo.Client.Trader.Model.HoldDetailGroupObjectVO;
                val = System.Convert.ToSingle(ac.FloatingProfit);
            }

            // Only strictly positive profit is red. For example, 12.5 gives "#e80012", while 0 or
            // -3 gives "#ffffff" under the "Black" scheme and "#000000" under any other scheme.
            if (val > 0)
            {
                return "#e80012";
            }
            else
            {
                if (AppInfo.Instance().AppConfig.ColorScheme == "Black")
                {
                    return "#ffffff";
                }
                else
                {
                    return "#000000";
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Colours a change value by looking for a sign character in its string form, not by parsing it
    /// as a number.
    /// </summary>
    public class ChangeColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                string val = value.ToString();
                // The neutral colour is white, or black when the scheme is "Orange". A value with
                // no sign, such as "0.00", keeps this colour.
                System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);

                if (Torravo.Client.Trader.Util.AppInfo.Instance().AppConfig.ColorScheme == "Orange")
                {
                    brush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
                }

                // A '-' gives green. The '+' check runs after it, so a string holding both signs
                // ends up red.
                if (val.Contains('-'))
                {
                    brush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0x1b, 0x8f, 0x2e));
                }
                if (val.Contains('+'))
                {
                    brush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0xe8, 0x00, 0x12));
                }
                return brush;
            }
            // A null value yields no brush.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Uses exactly the same BuyColor mapping and colours as BuyConverter.
    /// </summary>
    public class CustomBuyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Torravo.Client.Trader.Model.SubPriceResultObjectVO subPriceResultObject = value as Torravo.Client.Trader.Model.SubPriceResultObjectVO;
            System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush();
            brush.Color = default(System.Windows.Media.Color);
            switch (subPriceResultObject.BuyColor)
            {
                case Torravo.Client.Common.Model.SubPriceResultObject.PriceColor.Red:
                    brush.Color = (System.Windows.Media.Color.FromArgb(0xFF, 0xEB, 0x00, 0x10));
                    break;

                case Torravo.Client.Common.Model.SubPriceResultObject.PriceColor.Green:
                    brush.Color = (System.Windows.Media.Color.FromArgb(0xFF, 0x1B, 0x8F, 0x2E));
                    break;
            }
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Uses exactly the same SellColor mapping and colours as SellConverter.
    /// </summary>
    public class CustomSellConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Torravo.Client.Trader.Model.SubPriceResultObjectVO subPriceResultObject = value as Torravo.Client.Trader.Model.SubPriceResultObjectVO;
            System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush();
            brush.Color = default(System.Windows.Media.Color);
            switch (subPriceResultObject.SellColor)
            {
                case Torravo.Client.Common.Model.SubPriceResultObject.PriceColor.Red:
                    brush.Color = (System.Windows.Media.Color.FromArgb(0xFF, 0xEB, 0x00, 0x10));
                    break;

                case Torravo.Client.Common.Model.SubPriceResultObject.PriceColor.Green:
                    brush.Color = (System.Windows.Media.Color.FromArgb(0xFF, 0x1B, 0x8F, 0x2E));
                    break;
            }
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Ignores the bound value, so any change to the source simply restarts a highlight flash.
    /// </summary>
    public class PopupConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Each call creates a new brush and starts its own animation, so the animation of one
            // conversion does not affect another.
            System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush();
            ColorAnimation animation = new ColorAnimation();
            animation.From = System.Windows.Media.Colors.Green;
            animation.To = System.Windows.Media.Colors.Transparent;
            // The colour goes from green to transparent over three seconds. With AutoReverse off
            // and the default HoldEnd fill, the brush stays transparent afterwards.
            animation.Duration = new System.Windows.Duration(TimeSpan.FromSeconds(3));
            animation.AutoReverse = false;
            brush.BeginAnimation(System.Windows.Media.SolidColorBrush.ColorProperty, animation, HandoffBehavior.Compose);
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
