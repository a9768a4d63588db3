/*
 * Draws a pie chart with a colour-keyed legend to its right, onto the Graphics returned by
 * InitBitmap. Callers add ChartData items through AddData. CreateBitmap then runs three steps:
 * CalcDrawArea sizes the legend column and pie diameter, CalcData turns each value into a sweep
 * angle and centres the legend vertically, and DrawChart paints slices and legend rows. The angle
 * lists are cleared after every draw, but data items stay, so later draws include everything added
 * so far.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace Common.Util.Chart
{
    /// <summary>
    /// 饼状图
    /// </summary>
    public class PieChart : BaseChart
    {
        private const int ROW_HEIGHT = 25;
        private const int COLOR_SIZE = 25;
        private const int PIE_COLOR_MARGIN_R = 12;
        private static Brush TITLE_BRUSH = Brushes.Black;
        private int pie_margin_t;
        private int PIE_DRAW_WIDTH;
        /// <summary>
        /// Used as the pie's diameter: DrawChart passes it as both width and height to FillPie.
        /// </summary>
        private int PIE_DRAW_HEIGHT;

        /// <summary>
        /// Sweep angle in degrees per item, parallel to dataSource by index.
        /// </summary>
        private List<float> piePercentList;
        private List<float> percentList;
        private List<ChartData> dataSource;
        private string _unit;

        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        private Color[] _pieColors;

        /// <summary>
        /// 图表颜色数组
        /// </summary>
        public Color[] PieColors
        {
            get { return _pieColors; }
            set { _pieColors = value; }
        }


        private Color[] _defaultPieColors;

        /// <summary>
        /// 图表颜色
        /// </summary>
        protected Color[] DefaultPieColors
        {
            get { return _defaultPieColors; }
            set { _defaultPieColors = value; }
        }

        /// <summary>
        /// 增加图表数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void AddData(string name, float value)
        {
            ChartData chartData = new ChartData(name, value);
            dataSource.Add(chartData);
        }

        /// <summary>
        /// 增加图表数据
        /// </summary>
        /// <param name="data"></param>
        public void AddData(ChartData data)
        {
            dataSource.Add(data);
        }

        /// <summary>
        /// 增加图表数据
        /// </summary>
        /// <param name="data"></param>
        public void AddData(ChartData[] data)
        {
            dataSource.AddRange(data);
        }

        /// <summary>
        /// 计算图表绘制区
        /// </summary>
        private void CalcDrawArea()
        {
            string longestName = "";
            int longestNameLength = 0;
            // Max throws on an empty sequence, so drawing with no data fails here; CreateBitmap's
            // finally still disposes the Graphics.
            float maxVal = dataSource.Select(c => c.Value).Max();
            foreach (ChartData chartData in dataSource)
            {
                if (chartData.Name.Length > longestNameLength)
                {
                    longestName = chartData.Name;
                    longestNameLength = longestName.Length;
                }
            }
            // The legend width comes from the largest value, two spaces and the longest name,
            // which may belong to different items.
            Size size = TextRenderer.MeasureText(maxVal + "  " + longestName, _fontArial10);

            PIE_DRAW_WIDTH = COLOR_SIZE + PIE_COLOR_MARGIN_R + size.Width;
            // Diameter is the smaller of the width beside the legend and the height, each less
            // Padding; e.g. Width 420, Height 360, Padding 20, legend 137 gives min(263, 340) =
            // 263.
            PIE_DRAW_HEIGHT = Math.Min(Width - PIE_DRAW_WIDTH - Padding, Height - Padding);
        }

        /// <summary>
        /// 计算图表数据
        /// </summary>
        private void CalcData()
        {
            float total = dataSource.Select(c => c.Value).Sum();

            float piePercent;
            float percentage;
            foreach (ChartData chartData in dataSource)
            {
                // Values 30 and 10 give a total of 40, so 270 and 90 degrees, or 75% and 25%. A
                // zero total makes these float divisions yield NaN or infinity instead of
                // throwing.
                piePercent = chartData.Value * 360 / total;
                piePercentList.Add(piePercent);
                percentage = chartData.Value * 100 / total;
                percentList.Add(percentage);
            }
            // Each legend row advances 37 (ROW_HEIGHT plus PIE_COLOR_MARGIN_R in DrawChart), so
            // this centres the list: Height 360 with 4 items gives (360 - 148) / 2 = 106.
            pie_margin_t = (Height - dataSource.Count * 37) / 2;
        }

        /// <summary>
        /// 绘制图表
        /// </summary>
        /// <param name="g"></param>
        private void DrawChart(Graphics g)
        {
            if (PieColors == null)
                PieColors = DefaultPieColors;

            // GDI+ measures angles clockwise from the positive x-axis, so -90 starts the first
            // slice at the top and accumulating startAngle lays slices clockwise.
            float startAngle = -90;
            float widthMargin = Padding / 2;

            float h = pie_margin_t + widthMargin;

            for (int i = 0; i < dataSource.Count; i++)
            {
                float piePercent = piePercentList[i];
                //扇形多少度
                float percent = percentList[i];

                //边距
                float marginH = (Width - PIE_DRAW_WIDTH - PIE_DRAW_HEIGHT - Padding) / 2;
                // Together with marginH, this centres the pie box; marginH halves the width left
                // after legend, diameter and Padding.
                float marginV = (Height - PIE_DRAW_HEIGHT) / 2;
                //实体名
                ChartData chartData = dataSource[i];

                // Colours repeat past the palette's end through the index modulo its length.
                SolidBrush brush = new SolidBrush(PieColors[i % PieColors.Length]);
                g.FillPie(brush, marginH, marginV, PIE_DRAW_HEIGHT, PIE_DRAW_HEIGHT, startAngle, piePercent);
                startAngle += piePercent;

                //实体图
                marginH = marginH + PIE_DRAW_HEIGHT + PIE_COLOR_MARGIN_R;
                g.FillRectangle(brush, marginH, h, COLOR_SIZE, COLOR_SIZE);

                // Label is name, value rounded to no decimals, then Unit with no space: Rice, 41.6
                // and kg give Rice 42kg.
                g.DrawString(string.Format("{0} {1:f0}{2}", chartData.Name, chartData.Value, Unit),
                    _fontYH9,
                    TITLE_BRUSH, marginH + COLOR_SIZE + PIE_COLOR_MARGIN_R, h + 4);
                h += ROW_HEIGHT + PIE_COLOR_MARGIN_R;

                brush.Dispose();
            }
        }

        protected override void CreateBitmap()
        {
            if (DefaultPieColors == null)
                DefaultPieColors = new List<Color>
                {
                    ColorTranslator.FromHtml("#C30D23"),
                    ColorTranslator.FromHtml("#F39800"),
                    ColorTranslator.FromHtml("#FAEE00"),
                    ColorTranslator.FromHtml("#BCDB79"),
                    ColorTranslator.FromHtml("#13AE67"),
                    ColorTranslator.FromHtml("#00A0E9"),
                    ColorTranslator.FromHtml("#601986"),
                    ColorTranslator.FromHtml("#920A1A"),
                    ColorTranslator.FromHtml("#B67200"),
                    ColorTranslator.FromHtml("#FFF999"),
                    ColorTranslator.FromHtml("#6B9217"),
                    ColorTranslator.FromHtml("#123F54"),
                    ColorTranslator.FromHtml("#1159CE"),
                    ColorTranslator.FromHtml("#300D43"),
                    ColorTranslator.FromHtml("#FF0000"),
                    ColorTranslator.FromHtml("#E79EA7"),
                    ColorTranslator.FromHtml("#BFA3CF"),
                    ColorTranslator.FromHtml("#F4A343"),
                    ColorTranslator.FromHtml("#9CE6DD"),
                    ColorTranslator.FromHtml("#000000"),
                    ColorTranslator.FromHtml("#E5DFD9")
                }.ToArray();

            // DrawChart reads the sizes set by CalcDrawArea and the lists and offset set by
            // CalcData, so this order must hold.
            Graphics g = InitBitmap();

            try
            {
                CalcDrawArea();
                CalcData();
                DrawChart(g);
            }
            finally
            {
                //清空数据
                piePercentList.Clear();
                // Clearing stops the next draw from appending new angles after stale ones;
                // dataSource is kept.
                percentList.Clear();

                g.Dispose();
            }
        }

        public PieChart()
            : base(420, 360)
        {
            piePercentList = new List<float>();
            percentList = new List<float>();
            dataSource = new List<ChartData>();
        }
    }
}
