/*
 * Renders one horizontal bar on a bitmap: a gray band of ten equal columns under tick labels from
 * MaxValue/10 up to MaxValue, a light strip across the full width, and a solid bar whose length is
 * a fixed 80 px label area plus the held value times a pixels-per-unit scale. CreateBitmap drives
 * everything: it sets Height, gets a Graphics from InitBitmap, computes bar width and scale,
 * computes column lefts, then draws background and data in that order so the bar paints over the
 * strip. Bar and background brushes are built lazily from the color properties and dropped after
 * each render.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace Common.Util.Chart
{
    /// <summary>
    /// Class draw One Bar Char
    /// </summary>
    public class OneBarChart : BaseChart
    {
        private const int TOP_SIDE = 100;
        private const int NUM_COLUMN = 10;
        private const int SPECE = 3;
        private const int LEFT_SIDE = 80;
        private const int TOP_TOP = LEFT_SIDE - 60;
        private const int TOP_SMALL = 10;
        private const int BAR_HEIGHT = 25;

        /// <summary>
        /// Shared by every instance and not disposed here; fills the label cell and the ten column
        /// cells.
        /// </summary>
        private static SolidBrush _grayBrush = new SolidBrush(ColorTranslator.FromHtml("#EFEFEF"));
        private static SolidBrush _whiteBrush = new SolidBrush(Color.White);
        /// <summary>
        /// White 3 px pen for the chevron drawn where the label area meets the scaled part of the
        /// bar.
        /// </summary>
        private static Pen _tPen = new Pen(new SolidBrush(Color.White), 3);

        // Width of bar
        private float _barWidth;

        // Width of interval
        private float _barWidth1scale;

        // The left of each column
        private List<float> _columns;

        /// <summary>
        /// Created on first use by GetBarBrush and GetBarPointBrush and disposed at the end of
        /// CreateBitmap, so color changes apply on the next render.
        /// </summary>
        private Brush _barBrush,
                      _backgroundBarBrush;

        private ChartData _chartData;

        public Color BarColor { get; set; }
        public Color BarBackgroundColor { get; set; }

        public int MaxValue { get; set; }

        public OneBarChart()
            : base(420, 360)
        {
            _columns = new List<float>();
            // Default scale end of 100, which gives tick labels 10, 20, ... 100.
            MaxValue = TOP_SIDE;
        }

        public void AddData(float value)
        {
            // Only one value is held; each AddData call replaces the previous one, and this
            // overload leaves the label empty.
            _chartData = new ChartData("", value);
        }

        public void AddData(ChartData data)
        {
            _chartData = data;
        }

        private Brush GetBarBrush()
        {
            if (_barBrush == null)
            {
                // An unset (empty) color is replaced with blue and written back to the property.
                if (BarColor.IsEmpty) BarColor = Color.Blue;
                _barBrush = new SolidBrush(BarColor);
            }
            return _barBrush;
        }

        private Brush GetBarPointBrush()
        {
            if (_backgroundBarBrush == null)
            {
                if (BarBackgroundColor.IsEmpty) BarBackgroundColor = Color.LightBlue;
                _backgroundBarBrush = new SolidBrush(BarBackgroundColor);
            }
            return _backgroundBarBrush;
        }

        private void CalculateBasicValue()
        {
            var totalWidth = (float)MaxValue;
            // Despite the name, this is the horizontal span right of the label area: with Width
            // 420 and Padding 20 it is 320, so each column is 320/10 - 3 = 29 px and the scale is
            // 320/100 = 3.2 px per unit when MaxValue is 100.
            var totalHeight = (float)(Width - Padding - LEFT_SIDE);

            // Width of bar
            _barWidth = totalHeight / NUM_COLUMN - SPECE;

            // Width of interval
            _barWidth1scale = totalHeight / totalWidth;
        }

        private void CalculateCol()
        {
            for (var i = 0; i < NUM_COLUMN; i++)
            {
                // Columns start 3 px right of the label area and step by bar width plus a 3 px
                // gap; with the numbers above, i = 2 gives Padding/2 + 80 + 3 + 64 = Padding/2 +
                // 147.
                var test = Padding / 2 + LEFT_SIDE + SPECE + (_barWidth + SPECE) * i;
                _columns.Add(test);
            }
        }

        private void DrawBackground(Graphics g)
        {
            if (!string.IsNullOrEmpty(Title))
            {
                g.DrawString(Title, _fontYH10, GetBarBrush(), Padding / 2, Padding / 2);
            }

            var rectangles = new List<RectangleF>();

            float top = Padding / 2 + TOP_TOP;
            float height = TOP_SMALL + BAR_HEIGHT + TOP_SMALL;

            var testTop = Padding / 2 + TOP_TOP + TOP_SMALL;

            var rectangle11 = new RectangleF(Padding / 2, top, LEFT_SIDE, height);
            rectangles.Add(rectangle11);

            for (var i = 0; i < NUM_COLUMN; i++)
            {
                var rectangle = new RectangleF(_columns[i], top, _barWidth, height);
                rectangles.Add(rectangle);
            }

            g.FillRectangles(_grayBrush, rectangles.ToArray());

            // Index 0 of rectangles is the label cell, so rectangles[i] is column i-1 and each
            // label's text starts at that column's center; the division is integer, so MaxValue 25
            // gives 2, 5, 7, 10 and so on.
            for (var i = 1; i <= NUM_COLUMN; i++)
            {
                var value = (i * MaxValue / NUM_COLUMN).ToString();
                var centerPosition = rectangles[i].Left + rectangles[i].Width / 2;
                g.DrawString(value, _fontArial10, GetBarBrush(), centerPosition, Padding / 2);
            }

            // The strip spans the whole inner width at the same top and height as the data bar, so
            // the part of the bar beyond the value shows this color.
            g.FillRectangle(GetBarPointBrush(), Padding / 2, testTop, Width - Padding, BAR_HEIGHT);
        }

        /// <summary>
        /// Reads _chartData without a check, so AddData must be called before rendering.
        /// </summary>
        private void DrawData(Graphics g)
        {
            // Chiều dài của bar
            float length = _chartData.Value;

            // X - left - in value
            var xBarBottom = Padding / 2 + LEFT_SIDE + _barWidth1scale * length;

            // Y la vi tri se ve cai cot
            var testTop = Padding / 2 + TOP_TOP + TOP_SMALL;

            g.FillRectangle(GetBarBrush(), Padding / 2, testTop, xBarBottom - Padding / 2, BAR_HEIGHT);
            // The value text is drawn in white over the bar's label area.
            g.DrawString(length.ToString(), _fontArial10, _whiteBrush, Padding, Padding + TOP_TOP + TOP_SMALL);

            float x = Padding / 2 + LEFT_SIDE - TOP_TOP;
            float y = Padding / 2 + TOP_TOP + TOP_SMALL;

            float x1 = Padding / 2 + LEFT_SIDE;
            float y1 = Padding / 2 + TOP_TOP + TOP_SMALL + BAR_HEIGHT / 2;

            float x2 = Padding / 2 + LEFT_SIDE - TOP_TOP;
            float y2 = Padding / 2 + TOP_TOP + TOP_SMALL + BAR_HEIGHT;

            // The two lines form a ">" from x = Padding/2 + 60 to the label edge at Padding/2 + 80
            // and back, spanning the bar's full height.
            g.DrawLine(_tPen, x, y, x1, y1);
            g.DrawLine(_tPen, x1, y1, x2, y2);
        }

        protected override void CreateBitmap()
        {
            // Padding plus the 20 px top offset plus 10 + 25 + 10 for the band, i.e. Padding + 65.
            Height = Padding + TOP_TOP + TOP_SMALL + BAR_HEIGHT + TOP_SMALL;

            var g = InitBitmap();

            // Bar width and scale must exist before CalculateCol and both drawing steps, which
            // read them.
            CalculateBasicValue();
            CalculateCol();

            DrawBackground(g);
            DrawData(g);

            // Disposing and nulling makes the lazy getters rebuild the brushes from the current
            // BarColor and BarBackgroundColor on the next render.
            if (_barBrush != null) _barBrush.Dispose();
            if (_backgroundBarBrush != null) _backgroundBarBrush.Dispose();
            _barBrush = _backgroundBarBrush = null;
            g.Dispose();
        }
    }
}
