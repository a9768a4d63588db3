/*
 * Draws a line chart. The grid has one column per item and one row per 10 units of value, plus a
 * bottom row for names. Each item gets a dot in the cell whose value range holds it, and a line
 * joins the dots in item order. CreateBitmap runs the steps in a fixed order. ComputeAxisDimension
 * sets the row count and cell sizes, and ComputeRects builds the label column, the cell grid and
 * the name bands from them. ComputeChartPoints then picks each item's cell, and DrawBitmap reads
 * all of that state. Afterwards the rectangle lists are cleared for the next render; unlike
 * BarChart, the height is left unchanged.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Linq;
using WindowLayout;

namespace Common.Util.Chart
{
    /// <summary>
    /// 表示一个折线图
    /// </summary>
    public class LineChart : BaseChart
    {
        // Fields...
        private const int MARGIN_TOP = 30;
        private const int MARGIN_LEFT = 3;
        /// <summary>
        /// Width of the left column that holds the row value labels.
        /// </summary>
        private const int XAXIS_WIDTH = 60;
        /// <summary>
        /// Height of one text line in the name row, which allows one line per 3 characters of the
        /// longest name.
        /// </summary>
        private const int ROW_HEIGHT = 18;
        /// <summary>
        /// Number of value rows, each covering 10 units; it is never below 1.
        /// </summary>
        private int _yAxisCount = 0;
        private int _xAxisHeight = 0;
        private float _rowHeight = 0;
        private float _colWidth = 0;
        private List<RectangleF> _yAxisRects = new List<RectangleF>();
        /// <summary>
        /// One list per item, each holding _yAxisCount + 1 cells ordered top to bottom.
        /// </summary>
        private List<List<LayoutBounds>> _chartRects = new List<List<LayoutBounds>>();
        /// <summary>
        /// The cell chosen for each item's value, in item order. DrawBitmap reads it by the same
        /// index as _chartDatas.
        /// </summary>
        private List<RectangleF> _xAxisRects = new List<RectangleF>();
        /// <summary>
        /// Name band under each item's column, in item order.
        /// </summary>
        private List<RectangleF> _xIndicatorRects = new List<RectangleF>();
        private List<ChartData> _chartDatas;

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
        /// 计算Y轴数量和高度、X轴高度和各个单元宽高
        /// </summary>
        private void ComputeAxisDimension()
        {
            // The Y scale is fixed at 10 units per row; an empty data list counts as a maximum of 0.
            float maxValue = _chartDatas.Select(c => c.Value).DefaultIfEmpty(0).Max();
            // Length of the longest name, or 0 with no data; it sizes the name row.
            int maxTextLen = _chartDatas.Select(c => c.Name.Length).DefaultIfEmpty(0).Max();
            //计算Y轴参数
            _yAxisCount = (int)(maxValue / 10);
            if (maxValue % 10 != 0)
            {
                _yAxisCount++;
            }
            // A maximum of 0 or less still gets one row, so the row height below is not divided by zero.
            if (_yAxisCount <= 0)
            {
                _yAxisCount = 1;
            }
            //计算X轴高度
            _xAxisHeight = (maxTextLen / 3) * ROW_HEIGHT;
            if (maxTextLen % 3 > 0)
            {
                _xAxisHeight += ROW_HEIGHT;
            }
            //计算行列各自的宽高
            _rowHeight = (this.Height - MARGIN_TOP - this.Padding - _xAxisHeight - (_yAxisCount * MARGIN_LEFT)) / _yAxisCount;
            // The width is split into one more slot than there are items, each slot losing a 3
            // pixel gap. For example, 4 items give 5 slots.
            _colWidth = (this.Width - this.Padding - ((_chartDatas.Count + 1) * MARGIN_LEFT)) / (_chartDatas.Count + 1);
        }

        /// <summary>
        /// 计算坐标轴矩形界线
        /// </summary>
        private void ComputeRects()
        {
            #region 竖轴
            // The inclusive bound adds one rectangle past the value rows for the name row.
            for (int i = 0; i <= _yAxisCount; i++)
            {
                float x = MARGIN_LEFT;
                // Rows advance by the row height plus the 3 pixel gap.
                float y = i * (MARGIN_LEFT + _rowHeight);
                float width = XAXIS_WIDTH;
                float height = _rowHeight;
                if (i == _yAxisCount)
                {//最后一个，高度为X轴高度
                    height = _xAxisHeight;
                }
                RectangleF r = new RectangleF(x, y, width, height);
                _yAxisRects.Add(r);
            }
            #endregion
            #region 中间值
            for (int i = 0; i < _chartDatas.Count; i++)
            {
                List<LayoutBounds> arr = new List<LayoutBounds>();
                for (int j = 0; j <= _yAxisCount; j++)
                {
                    RectangleF objRect = _yAxisRects[j];
                    // Column i starts right of the label column plus a gap, advancing by one
                    // column width plus 3 per item.
                    float x = objRect.Left + objRect.Width + MARGIN_LEFT + (i * (MARGIN_LEFT + _colWidth));
                    float y = j * (MARGIN_LEFT + _rowHeight);
                    float width = _colWidth;
                    float height = _rowHeight;
                    RectangleF r = new RectangleF(x, y, width, height);
                    LayoutBounds rect = new LayoutBounds();
                    rect.Bounds = r;
                    // Cell j covers values above Column and up to ColumnEnd; with 4 rows the top cell
                    // covers 30 to 40 and the last cell covers -10 to 0.
                    rect.Column = (_yAxisCount - j - 1) * 10;
                    rect.ColumnEnd = (_yAxisCount - j) * 10;
                    arr.Add(rect);
                    // The bottom cell of each column also gets a name band of the name row's
                    // height at the same position.
                    if (j == _yAxisCount)
                    {
                        RectangleF indicatorRect = new RectangleF(x, y, width, _xAxisHeight);
                        _xIndicatorRects.Add(indicatorRect);
                    }
                }
                _chartRects.Add(arr);
            }
            #endregion
        }

        /// <summary>
        /// 计算每个图表数据的坐标
        /// </summary>
        private void ComputeChartPoints()
        {
            int i = 0;
            int j = 0;
            // Columns and items are walked together, so the i-th column belongs to the i-th item.
            foreach (var arr in _chartRects)
            {
                ChartData objData = _chartDatas[i];
                j = 0;
                foreach (var rect in arr)
                {
                    // The bottom cell also takes values of -10 or less, so every item gets exactly
                    // one point and DrawBitmap's index into _xAxisRects lines up with _chartDatas.
                    if (objData.Value > rect.Column && objData.Value <= rect.ColumnEnd || j == arr.Count - 1)
                    {
                        _xAxisRects.Add(rect.Bounds);
                        break;
                    }
                    j++;
                }
                i++;
            }
        }

        /// <summary>
        /// 绘制位图
        /// </summary>
        /// <param name="g">Graphics</param>
        private void DrawBitmap(Graphics g)
        {
            //Y轴背景
            g.FillRectangles(SolidBrush_AxisX, _yAxisRects.ToArray());
            #region Y轴
            for (int i = 0; i <= _yAxisCount; i++)
            {
                RectangleF rectAxisY = _yAxisRects[i];
                // Row i is labelled with its upper bound. With 4 rows the labels read 40, 30, 20,
                // 10 and, on the name row, 0.
                string name = ((_yAxisCount - i) * 10).ToString();
                Size textSize = TextRenderer.MeasureText(name, _fontArial10);
                g.DrawString(name, _fontArial10, SolidBrush_White, rectAxisY.Left + (XAXIS_WIDTH - textSize.Width) / 2, rectAxisY.Top + (_rowHeight - textSize.Height) / 2);
            }
            #endregion
            #region 图表
            List<RectangleF> chartRects = new List<RectangleF>();
            foreach (var arr in _chartRects)
            {
                foreach (var chartRect in arr)
                {
                    chartRects.Add(chartRect.Bounds);
                }
            }
            FillRectangles(g, SolidBrush_AllChart, chartRects);//绘制单元格背景
            FillRectangles(g, SolidBrush_AxisY, _xIndicatorRects);//绘制X轴指示行背景
            #endregion
            #region X轴
            for (int i = 0; i < _chartDatas.Count; i++)
            {
                RectangleF r = _xIndicatorRects[i];
                string txt = _chartDatas[i].Name;
                Size textSize = TextRenderer.MeasureText(txt, _fontArial10);
                // A name that fits the column is centred on one line; otherwise it is split into
                // two lines.
                if (textSize.Width < r.Width)
                {
                    g.DrawString(_chartDatas[i].Name, _fontYH10, SolidBrush_White, r.Left + (r.Width - textSize.Width) / 2, r.Top + textSize.Height / 2);
                }
                else
                {
                    // The split falls at half the character count. For example, "ABCDE" gives "AB"
                    // over "CDE".
                    string txt1 = _chartDatas[i].Name.Substring(0, _chartDatas[i].Name.Length / 2);
                    string txt2 = _chartDatas[i].Name.Substring(txt1.Length);
                    textSize = TextRenderer.MeasureText(txt1, _fontArial10);
                    g.DrawString(txt1, _fontYH10, SolidBrush_White, r.Left + (r.Width - textSize.Width) / 2, r.Top);
                    textSize = TextRenderer.MeasureText(txt2, _fontArial10);
                    g.DrawString(txt2, _fontYH10, SolidBrush_White, r.Left + (r.Width - textSize.Width) / 2, r.Top + textSize.Height);
                }
            }
            #endregion
            #region 坐标轴
            List<PointF> points = new List<PointF>();
            // The chosen cells are refilled in the darker colour so each point's cell stands out
            // from the grid.
            FillRectangles(g, SolidBrush_AxisY, _xAxisRects);//绘制数据点单元格背景
            for (int i = 0; i < _chartDatas.Count; i++)
            {
                RectangleF rect = _xAxisRects[i];
                float x = rect.Left + (rect.Width / 2);
                float y = rect.Top + (rect.Height / 2);
                // Each point is a 12 pixel dot centred in its chosen cell.
                g.FillEllipse(SolidBrush_Indicator, x - 6, y - 6, 12, 12);
                PointF point = new PointF(x, y);
                points.Add(point);
            }
            // GDI+ DrawLines needs at least two points, so a single item gets only its dot.
            if (points.Count > 1)
            {
                g.DrawLines(Pen_AxisX, points.ToArray());
            }
            #endregion
            #region Y轴数据
            // Each value is drawn centred on its dot.
            for (int i = 0; i < _chartDatas.Count; i++)
            {
                string txt = _chartDatas[i].Value.ToString();
                RectangleF rect = _xAxisRects[i];
                Size textSize = TextRenderer.MeasureText(txt, _fontArial10);
                g.DrawString(txt, _fontArial10, SolidBrush_White, rect.Left + (rect.Width - textSize.Width) / 2, rect.Top + (rect.Height - textSize.Height) / 2);
            }
            #endregion

            // The title band spans the label column plus every item column and its gap, and sits
            // in the last MARGIN_TOP pixels.
            float bottomRectWidth = (MARGIN_LEFT + _colWidth) * _chartDatas.Count + XAXIS_WIDTH;
            g.FillRectangle(SolidBrush_AxisY, MARGIN_LEFT, this.Height - MARGIN_TOP, bottomRectWidth, MARGIN_TOP);
            Size sTitle = TextRenderer.MeasureText(Title, _fontArial10);
            g.DrawString(Title, _fontArial10, SolidBrush_White, MARGIN_LEFT + (bottomRectWidth - sTitle.Width) / 2, this.Height - MARGIN_TOP + (sTitle.Height / 2));
        }

        /// <summary>
        /// 绘制图表
        /// </summary>
        protected override void CreateBitmap()
        {
            // Each step reads fields set by the step before it, so this order must hold.
            var g = this.InitBitmap();
            this.ComputeAxisDimension();
            this.ComputeRects();
            this.ComputeChartPoints();
            this.DrawBitmap(g);
            // Every list is only appended to, so clearing after drawing keeps the next render from
            // reusing old cells.
            _xAxisRects.Clear();
            _yAxisRects.Clear();
            _chartRects.Clear();
            _xIndicatorRects.Clear();
            g.Dispose();
        }

        #region Constructor
        /// <summary>
        /// These brushes and the pen are static and shared by every LineChart instance.
        /// </summary>
        static SolidBrush SolidBrush_AxisX = new SolidBrush(ColorTranslator.FromHtml("#60C0F0"));
        static SolidBrush SolidBrush_White = new SolidBrush(Color.White);
        static SolidBrush SolidBrush_AllChart = new SolidBrush(ColorTranslator.FromHtml("#E0F4FD"));
        static SolidBrush SolidBrush_AxisY = new SolidBrush(ColorTranslator.FromHtml("#00A0E9"));
        static SolidBrush SolidBrush_Indicator = new SolidBrush(ColorTranslator.FromHtml("#F4A343"));
        static Pen Pen_AxisX = new Pen(new SolidBrush(ColorTranslator.FromHtml("#F0A64F")), 3);
        /// <summary>
        /// 折线图
        /// </summary>
        public LineChart()
            : base(420, 360)
        {
            // Re-creates the lists and the empty data list, matching the field initialisers.
            _yAxisRects = new List<RectangleF>();
            _chartRects = new List<List<LayoutBounds>>();
            _xAxisRects = new List<RectangleF>();
            _xIndicatorRects = new List<RectangleF>();
            _chartDatas = new List<ChartData>();
        }
        #endregion
    }
}
