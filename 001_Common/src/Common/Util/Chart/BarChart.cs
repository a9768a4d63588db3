/*
 * Draws a horizontal bar chart onto the bitmap that the base class provides. Callers add
 * name/value items and may set a step, a colour set and a maximum. CreateBitmap then works in a
 * fixed order. It first sets the height from the item count. It then builds the value scale along
 * the top and lays out one name cell and one bar track per item. Next it draws the axes,
 * backgrounds and bottom title, then the coloured bars, and finally clears the rectangle lists.
 * The width fields and rectangle lists are shared scratch state: ComputeAxisDimension and
 * ComputeRects write them and the two draw methods read them, so that order must hold.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace Common.Util.Chart
{
    /// <summary>
    /// 表示一个柱形图
    /// </summary>
    public class BarChart : BaseChart
    {
        // Fields...
        private const int MARGIN_TOP = 30;
        private const int MARGIN_LEFT = 3;
        /// <summary>
        /// Height of every header cell, name cell and bar. ComputeRects writes the same height as
        /// the literal 25 and uses 28 (25 plus a 3 pixel gap) as the row pitch.
        /// </summary>
        private const int BAR_HEIGHT = 25;
        /// <summary>
        /// Number of scale columns across the top; each column is worth _stepValue units and is at
        /// least 1.
        /// </summary>
        private int _xAxisCount = 0;
        private float _yAxisWidth = 0;
        private float _colWidth = 0;
        /// <summary>
        /// Pixels per unit of value, so a bar's width is its value times this.
        /// </summary>
        private float _barWidthPerVal = 0;
        private int _stepValue = 10;//X轴，每跨一次所包含的值
        /// <summary>
        /// Requested step. _stepValue is reset from it on every render, so falling back to a step
        /// of 1 for a small maximum lasts only for that render.
        /// </summary>
        private int _setStepValue = 10;//SetStepValue 设定的步长
        private List<RectangleF> _xAxisRects = new List<RectangleF>();//X轴坐标系（显示值）
        private List<RectangleF> _yAxisRects = new List<RectangleF>();//Y轴坐标系（显示名称）
        private List<RectangleF> _barRects = new List<RectangleF>();//柱状图坐标系
        /// <summary>
        /// Item order here matches the order of _yAxisRects and _barRects, which are read by the
        /// same index.
        /// </summary>
        private List<ChartData> _chartDatas;
        private Color[] _barColors = null;
        /// <summary>
        /// When set, this replaces the largest data value as the end of the scale.
        /// </summary>
        private float? _maxValue = null;

        // Methods...
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="value">值</param>
        public void AddData(string name, float value)
        {
            ChartData data = new ChartData(name, value);
            _chartDatas.Add(data);
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="data">图表数据</param>
        public void AddData(ChartData data)
        {
            _chartDatas.Add(data);
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="data">图表数据</param>
        public void AddData(ChartData[] data)
        {
            _chartDatas.AddRange(data);
        }

        /// <summary>
        /// 设定步长Step
        /// </summary>
        /// <param name="value">步长</param>
        public void SetStepValue(int value)
        {
            // Only stored here; it takes effect at the next CreateBitmap.
            _setStepValue = value;
        }

        /// <summary>
        /// 柱状图颜色组
        /// </summary>
        public Color[] BarColors
        {
            // When this is null, DrawChartBars assigns a five-colour default on the first render,
            // and that default then stays set.
            get { return _barColors; }
            set { _barColors = value; }
        }

        /// <summary>
        /// 设置最大值
        /// </summary>
        public float? MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        /// <summary>
        /// 构建X轴并计算各个单元宽度
        /// </summary>
        private void ComputeAxisDimension()
        {
            // The end of the scale is the largest value (0 with no data) unless MaxValue overrides
            // it.
            float maxValue = _chartDatas.Select(c => c.Value).DefaultIfEmpty(0).Max();
            if (_maxValue.HasValue)
            {
                maxValue = _maxValue.Value;
            }
            string maxLenText = string.Empty;//取得最长的名称
            int maxLen = 0;
            // Keeps the first name with the greatest length; its measured width sets the name
            // column width for every row.
            foreach (var chartData in _chartDatas)
            {
                if (chartData.Name.Length > maxLen)
                {
                    maxLenText = chartData.Name;
                    maxLen = maxLenText.Length;
                }
            }
            //计算竖轴数量和步长Step
            _stepValue = _setStepValue;
            // A maximum below the step switches to a step of 1. For example, a maximum of 7 with
            // step 10 gives step 1 and 7 columns.
            if (maxValue < _stepValue)
            {
                _stepValue = 1;
            }
            // Rounds the column count up. For example, 45 / 10 gives 4, and the remainder of 5
            // adds a fifth column, so the scale ends at 50. The float remainder also catches
            // fractions: 7.5 with step 1 gives 8 columns.
            _xAxisCount = (int)maxValue / _stepValue;
            if (maxValue % _stepValue != 0)
            {
                _xAxisCount++;
            }
            // A largest value of 0, or no data, still gets one column, so the widths below stay finite.
            if (_xAxisCount == 0)
            {
                _xAxisCount = 1;
            }
            //计算横轴，得到命名文本占据的宽度
            Size sizeMaxValue = TextRenderer.MeasureText(maxLenText, _fontYH9);
            // Name column width is the longest name plus 10 pixels.
            _yAxisWidth = sizeMaxValue.Width + 10;
            //计算行列各自的宽高
            float axisWidth = this.Width - this.Padding - _yAxisWidth;
            // The scale spans _xAxisCount * _stepValue units. For example, a 300 pixel axis with 5
            // columns of 10 gives 300 / 50 = 6 pixels per unit, and the column width is (300 - 15)
            // / 5 = 57.
            _barWidthPerVal = axisWidth / (_xAxisCount * _stepValue);
            // Each column loses a 3 pixel gap.
            _colWidth = (axisWidth - (_xAxisCount * 3)) / _xAxisCount;
        }

        /// <summary>
        /// 构建Y轴以及柱状图容器
        /// </summary>
        private void ComputeRects()
        {
            for (int i = 0; i < _xAxisCount; i++)
            {
                // Header columns start right after the name column plus MARGIN_LEFT, the same left
                // edge the bar tracks use, and each step right is one column plus the 3 pixel gap.
                float x = (this.Padding / 2) + _yAxisWidth + MARGIN_LEFT + (i * (_colWidth + 3));
                float y = (this.Padding / 2);
                float width = _colWidth;
                float height = 25;
                RectangleF r = new RectangleF(x, y, width, height);
                _xAxisRects.Add(r);
            }
            for (int i = 0; i < _chartDatas.Count; i++)
            {
                float x = (this.Padding / 2);
                // Row i sits below the 25 pixel header and a 3 pixel gap, advancing 28 pixels per
                // row.
                float y = this.Padding / 2 + 25 + ((i * (25 + 3))) + 3; ;
                float width = _yAxisWidth;
                float height = 25;
                RectangleF r = new RectangleF(x, y, width, height);
                _yAxisRects.Add(r);
            }
            for (int i = 0; i < _chartDatas.Count; i++)
            {
                RectangleF rSmall = _yAxisRects[i];
                // The bar track starts 3 pixels right of its name cell.
                float x = rSmall.Left + rSmall.Width + 3;
                float y = rSmall.Top;
                // The track stretches to the right edge minus half the padding.
                float width = this.Width - (this.Padding / 2) - x;
                float height = 25;
                RectangleF r = new RectangleF(x, y, width, height);
                _barRects.Add(r);
            }
        }

        /// <summary>
        /// 绘制位图
        /// </summary>
        /// <param name="g">Graphics</param>
        private void DrawBitmap(Graphics g)
        {
            #region X轴
            #region 背景
            if (_xAxisRects.Count > 0)
            {
                g.FillRectangles(SolidBrush_ChartGround, _xAxisRects.ToArray());//X轴背景框
            }
            #endregion
            #region 值
            for (int i = 0; i < _xAxisCount; i++)
            {
                RectangleF r = _xAxisRects[i];
                // Column i is labelled with the value at its right end. With step 10 the labels
                // read 10, 20, 30 and so on.
                string s = ((i + 1) * _stepValue).ToString();
                Size textSize = TextRenderer.MeasureText(s, _fontArial10);
                g.DrawString(s, _fontArial10, SolidBrush_XAxis, r.Left + (_colWidth - textSize.Width) / 2, r.Top + (BAR_HEIGHT - textSize.Height) / 2);
            }
            #endregion
            #endregion
            #region Y轴
            #region 背景
            FillRectangles(g, SolidBrush_GroundColor, _yAxisRects);
            #endregion
            #region 命名
            for (int i = 0; i < _chartDatas.Count; i++)
            {
                RectangleF r = _yAxisRects[i];
                string s = _chartDatas[i].Name;
                Size textSize = TextRenderer.MeasureText(s, _fontYH9);
                g.DrawString(s, _fontYH9, Brush_Black, r.Left + (_yAxisWidth - textSize.Width) / 2, r.Top + (BAR_HEIGHT - textSize.Height) / 2);
            }
            #endregion
            #endregion
            #region 柱状图
            FillRectangles(g, SolidBrush_YAxis, _barRects);//柱状图背景框

            #endregion
            #region 底部标题
            float bottomRectLeft = this.Padding / 2;
            // The title band takes the last MARGIN_TOP pixels of the height that CreateBitmap set.
            float bottomRectTop = this.Height - MARGIN_TOP;
            float bottomRectWidth = this.Width - this.Padding;
            float bottomRectHeight = 30;
            g.FillRectangle(SolidBrush_ChartGround, bottomRectLeft, bottomRectTop, bottomRectWidth, bottomRectHeight);
            Size textSizaTitle = TextRenderer.MeasureText(Title, _fontYH10);
            g.DrawString(Title, _fontYH10, SolidBrush_XAxis, MARGIN_LEFT + ((bottomRectWidth - textSizaTitle.Width) / 2), this.Height - (this.Padding / 2) - MARGIN_TOP + (textSizaTitle.Height / 2));
            #endregion
        }

        /// <summary>
        /// 绘制柱状条
        /// </summary>
        private void DrawChartBars(Graphics g)
        {
            #region BarColor
            // The default colours are assigned to BarColors itself, so later renders reuse them.
            if (this.BarColors == null)
            {
                List<Color> colors = new List<Color>();
                colors.Add(ColorTranslator.FromHtml("#E42D05"));
                colors.Add(ColorTranslator.FromHtml("#E69200"));
                colors.Add(ColorTranslator.FromHtml("#567D43"));
                colors.Add(ColorTranslator.FromHtml("#85B6B6"));
                colors.Add(ColorTranslator.FromHtml("#326F98"));
                this.BarColors = colors.ToArray();
            }
            #endregion
            for (int i = 0; i < _chartDatas.Count; i++)
            {
                ChartData chartData = _chartDatas[i];
                RectangleF rect = _barRects[i];
                // For example, a value of 45 at 6 pixels per unit draws a bar 270 pixels wide from
                // the track's left edge.
                float barWidth = chartData.Value * _barWidthPerVal;
                // Colours cycle through the set by item index. A fresh brush is made for each bar
                // and disposed after its text is drawn.
                SolidBrush solidBrush_RectBar = new SolidBrush(BarColors[i % BarColors.Length]);
                g.FillRectangle(solidBrush_RectBar, rect.Left, rect.Top, barWidth, BAR_HEIGHT);

                // The value text is drawn in white 5 pixels in from the bar's top-left corner.
                g.DrawString(chartData.Value.ToString(), _fontArial10, SolidBrush_XAxis, rect.Left + 5, rect.Top + (BAR_HEIGHT - BAR_HEIGHT) / 2 + 5);
                solidBrush_RectBar.Dispose();
            }
        }

        /// <summary>
        /// 绘制图表
        /// </summary>
        protected override void CreateBitmap()
        {
            // Height is set first because DrawBitmap places the title band from it. It is a 33
            // pixel top, 28 per row, a 3 pixel gap and the title band; for example, 4 items give
            // 33 + 112 + 3 + 30 = 178.
            this.Height = 33 + (28 * _chartDatas.Count) + 3 + MARGIN_TOP;
            var g = this.InitBitmap();
            //计算X轴和各单元格宽高
            this.ComputeAxisDimension();
            //计算各轴上的各个矩形边线
            this.ComputeRects();
            //绘制坐标轴
            this.DrawBitmap(g);
            //绘制柱状条
            this.DrawChartBars(g);
            // ComputeRects only appends, so the lists are cleared after drawing; otherwise a later
            // render would also read the old rectangles.
            _xAxisRects.Clear();
            _yAxisRects.Clear();
            _barRects.Clear();
            g.Dispose();
        }

        #region Constructor
        /// <summary>
        /// These brushes are static and shared by every BarChart instance.
        /// </summary>
        static SolidBrush SolidBrush_ChartGround = new SolidBrush(ColorTranslator.FromHtml("#00A0E9"));
        static SolidBrush SolidBrush_XAxis = new SolidBrush(Color.White);
        static SolidBrush SolidBrush_YAxis = new SolidBrush(ColorTranslator.FromHtml("#EFEFEF"));
        static SolidBrush SolidBrush_GroundColor = new SolidBrush(ColorTranslator.FromHtml("#CCECFB"));
        static Brush Brush_Black = Brushes.Black;
        /// <summary>
        /// 柱状图
        /// </summary>
        public BarChart()
            : base(420, 360)
        {
            // Sets the step and empties the lists, matching the field initialisers.
            _stepValue = 10;
            _xAxisRects = new List<RectangleF>();
            _yAxisRects = new List<RectangleF>();
            _barRects = new List<RectangleF>();
            _chartDatas = new List<ChartData>();
        }
        #endregion
    }
}
