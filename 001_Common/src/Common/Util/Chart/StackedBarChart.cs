/*
 * Draws a horizontal 100% stacked bar chart. It has a header row of ten cells labeled 10% to 100%,
 * then one row per item: the name on the left and the values as consecutive colored segments sized
 * by their share of the row total. A blue title row sits at the bottom. The AddData overloads keep
 * _data and _dataColor index-aligned. CreateBitmap sizes the height to the row count, then runs
 * CalcData, CalcPoint, DrawCanvas and DrawData in that order; afterwards it clears the rectangle
 * lists, because CalcPoint only appends to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace Common.Util.Chart
{
    /// <summary>
    /// 堆叠条形图
    /// </summary>
    public class StackedBarChart : BaseChart
    {
        /// <summary>
        /// 底部合计行高度
        /// </summary>
        private const int BOTTOM_ROW_HEIGHT = 30;
        /// <summary>
        /// 比例表格间隔
        /// </summary>
        private const int BAR_MARGIN = 3;
        /// <summary>
        /// 比例表格高度
        /// </summary>
        private const int BAR_HEIGHT = 25;
        /// <summary>
        /// 比例表格的颜色
        /// </summary>
        private static SolidBrush _brushBlue = new SolidBrush(ColorTranslator.FromHtml("#00A0E9"));
        /// <summary>
        /// 文字的颜色
        /// </summary>
        private static SolidBrush _brushWhite = new SolidBrush(Color.White);
        /// <summary>
        /// 交错颜色
        /// </summary>
        private static SolidBrush _brushLightGray = new SolidBrush(ColorTranslator.FromHtml("#EFEFEF"));
        /// <summary>
        /// 比例项背景色
        /// </summary>
        private static SolidBrush _brushLightBlue = new SolidBrush(ColorTranslator.FromHtml("#CCECFB"));
        /// <summary>
        /// 文字的颜色
        /// </summary>
        private static Brush _brushBlack = Brushes.Black;
        /// <summary>
        /// 比例表定10份
        /// </summary>
        private int _portion = 0;
        /// <summary>
        /// 比例表格中每一份的宽度
        /// </summary>
        private float _portionWidth;
        /// <summary>
        /// 比例表格中条目宽度
        /// </summary>
        private float _portionItemWidth;
        /// <summary>
        /// 每1%的宽度刻度
        /// </summary>
        private float _portionUnitWidth;
        /// <summary>
        /// 比例表格中每一份的
        /// </summary>
        private List<RectangleF> _rctPortion;
        /// <summary>
        /// 名称列表
        /// </summary>
        private List<RectangleF> _rctName;
        /// <summary>
        /// 数据列表
        /// </summary>
        private List<RectangleF> _rctData;
        /// <summary>
        /// 数据列表
        /// </summary>
        private List<ChartArrayData> _data = new List<ChartArrayData>();
        /// <summary>
        /// 数据列表对应的条形图颜色
        /// </summary>
        private List<string[]> _dataColor = new List<string[]>();

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void AddData(string name, float[] value, string[] barColor)
        {
            // Colors go into _dataColor at the item's index, so DrawData colors segment j of row i
            // with barColor[j % length]; a null or empty array makes every segment AliceBlue.
            ChartArrayData data = new ChartArrayData(name, value);
            _data.Add(data);
            _dataColor.Add(barColor);
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void AddData(string name, float[] value)
        {
            // Default palette of six colors; a row with more values reuses them from the start.
            string[] colors = new string[] { "#E42D05", "#E69200", "#567D43", "#85B6B6", "#326F98", "#601986" };
            this.AddData(name, value, colors);
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="data"></param>
        public void AddData(ChartArrayData data)
        {
            _data.Add(data);
            // A null color entry keeps _dataColor aligned with _data, and DrawData then paints
            // this row's segments AliceBlue.
            _dataColor.Add(null);
        }
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="data"></param>
        public void AddData(ChartArrayData[] data)
        {
            _data.AddRange(data);
            // new string[n][] adds n null entries, one per item, for the same alignment.
            _dataColor.AddRange(new string[data.Length][]);
        }
        /// <summary>
        /// 计算显示定位
        /// </summary>
        private void CalcData()
        {
            //取得显示项目最长的字符串的宽度
            string max = "";
            int largerWidth = 0;
            foreach (ChartArrayData cd in _data)
            {
                // Picks the name widest in pixels, so a shorter name in wider glyphs still fits.
                int width = TextRenderer.MeasureText(cd.Name, _fontArial10).Width;
                if (width > largerWidth)
                {
                    max = cd.Name;
                    largerWidth = width;
                }
            }
            _portion = 10;
            Size maxSize = TextRenderer.MeasureText(max, _fontArial10);
            // Name column width is the widest name plus 5 pixels on each side.
            _portionItemWidth = maxSize.Width + 10;//两边各留5px边白

            //总宽－边白宽－项目名宽度－（BAR_MARGIN*2预留的间隔）
            float availWidth = Width - Padding - _portionItemWidth - BAR_MARGIN - BAR_MARGIN;
            // Pixels per percent, so the full 100% spans availWidth. With Width 420, Padding 20
            // and a 50-pixel name, availWidth = 420 - 20 - 60 - 6 = 334, giving 3.34 pixels per
            // percent.
            _portionUnitWidth = availWidth / (_portion * 10);
            // Each header cell gets a tenth of what remains after ten BAR_MARGIN gaps: (334 - 30)
            // / 10 = 30.4 pixels.
            _portionWidth = (availWidth - _portion * BAR_MARGIN) / _portion;
        }
        /// <summary>
        /// 计算坐标信息
        /// </summary>
        private void CalcPoint()
        {
            // Header cells go first, at indexes 0 to _portion-1, because DrawCanvas reads them by
            // those indexes.
            for (int i = 0; i < _portion; i++)
            {
                float x = Padding / 2 + _portionItemWidth + BAR_MARGIN + i * (_portionWidth + BAR_MARGIN);
                float y = Padding / 2;
                float width = _portionWidth;
                float height = BAR_HEIGHT;
                RectangleF rct = new RectangleF(x, y, width, height);
                _rctPortion.Add(rct);
            }
            // The corner cell above the name column is appended last, at index _portion; it is
            // filled but never labeled.
            RectangleF rct1 = new RectangleF(Padding / 2, Padding / 2, _portionItemWidth, BAR_HEIGHT);
            _rctPortion.Add(rct1);
            for (int i = 0; i < _data.Count; i++)
            {
                float x = Padding / 2;
                // Rows start below the header (BAR_HEIGHT plus a 3-pixel gap) and step 28 pixels,
                // which is BAR_HEIGHT plus BAR_MARGIN; with Padding 20, row 2 has its top at 10 +
                // 25 + 3 + 56 = 94.
                float y = Padding / 2 + BAR_HEIGHT + 3 + i * 28;
                float width = _portionItemWidth;
                float height = BAR_HEIGHT;
                RectangleF rct = new RectangleF(x, y, width, height);
                _rctName.Add(rct);
            }
            for (int i = 0; i < _data.Count; i++)
            {
                RectangleF rctTmp = _rctName[i];
                float x = rctTmp.Left + rctTmp.Width + BAR_MARGIN;
                float y = rctTmp.Top;
                // The data cell runs from just right of the name cell to Padding/2 from the right
                // edge.
                float width = Width - Padding / 2 - x;
                float height = BAR_HEIGHT;
                RectangleF rct = new RectangleF(x, y, width, height);
                _rctData.Add(rct);
            }
        }
        /// <summary>
        /// 生成画布
        /// </summary>
        /// <param name="g"></param>
        private void DrawCanvas(Graphics g)
        {

            #region 绘制比例表

            //比例表整体背景色
            g.FillRectangles(_brushBlue, _rctPortion.ToArray());
            //比例表头
            for (int i = 0; i < _portion; i++)
            {
                RectangleF rct = _rctPortion[i];
                // Cell i is labeled (i + 1) * 10 percent, so the first reads 10% and the last
                // 100%, and each label is centered in its cell.
                string wid = ((i + 1) * 10) + "%";
                Size size = TextRenderer.MeasureText(wid, _fontArial10);
                g.DrawString(wid, _fontArial10, _brushWhite, rct.Left + (_portionWidth - size.Width) / 2, rct.Top + (BAR_HEIGHT - size.Height) / 2);
            }
            //项目栏背景色
            g.FillRectangles(_brushLightBlue, _rctName.ToArray());
            //项目栏标题
            for (int i = 0; i < _data.Count; i++)
            {
                RectangleF rct = _rctName[i];
                string name = _data[i].Name;
                Size size = TextRenderer.MeasureText(name, _fontYH9);
                g.DrawString(name, _fontYH9, _brushBlack, rct.Left + (_portionItemWidth - size.Width) / 2, rct.Top + (BAR_HEIGHT - size.Height) / 2);
            }
            //数据栏背景色
            g.FillRectangles(_brushLightGray, _rctData.ToArray());
            // The title row is BOTTOM_ROW_HEIGHT tall at the bottom of the bitmap, inset by
            // Padding/2 on both sides.
            Single left = Padding / 2;
            Single top = Height - BOTTOM_ROW_HEIGHT;
            Single width = Width - Padding;
            Single height = BOTTOM_ROW_HEIGHT;
            g.FillRectangle(_brushBlue, left, top, width, height);
            Size sizeStr = TextRenderer.MeasureText(this.Title, _fontYH10);
            g.DrawString(this.Title, _fontYH10, _brushWhite, 3 + (width - sizeStr.Width) / 2, this.Height - Padding / 2 - BOTTOM_ROW_HEIGHT + sizeStr.Height / 2);
            #endregion
        }

        /// <summary>
        /// 显示数据
        /// </summary>
        /// <param name="g"></param>
        private void DrawData(Graphics g)
        {
            for (int i = 0; i < _data.Count; i++)
            {
                string[] colorArray = this._dataColor[i];
                ChartArrayData data = _data[i];
                // A row whose Value is null keeps only its gray background.
                if (data.Value != null)
                {
                    float total = data.Value.Select(c => c).Sum();
                    // A row of all zeros would divide by zero here; with total set to 1, every
                    // segment gets 0% and zero width.
                    if (total == 0)
                    {
                        total = 1;
                    }
                    RectangleF rct = _rctData[i];
                    float left = rct.Left;
                    for (int j = 0; j < data.Value.Length; j++)
                    {
                        // Each segment's share in percent is turned into pixels with
                        // _portionUnitWidth; values {1, 3} give 25% and 75%, which at 3.34 pixels
                        // per percent are 83.5 and 250.5 pixels wide.
                        float per = (data.Value[j] * 100 / total);
                        float width = per * _portionUnitWidth;
                        // f0 rounds the label to a whole percent, and the label is drawn even when
                        // the segment is narrower than the text.
                        string stats = string.Format("{0:f0}%", per);
                        Color color = Color.AliceBlue;
                        if (colorArray != null && colorArray.Length > 0)
                        {
                            color = ColorTranslator.FromHtml(colorArray[j % colorArray.Length]);
                        }
                        SolidBrush sb = new SolidBrush(color);
                        g.FillRectangle(sb, left, rct.Top, width, BAR_HEIGHT);
                        g.DrawString(stats, _fontArial10, _brushWhite, left + 5, rct.Top + 5);
                        // Segments are laid left to right in value order, each starting where the
                        // previous one ended.
                        left += width;
                        sb.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// 显示图表
        /// </summary>
        protected override void CreateBitmap()
        {
            // Height grows with the rows: 30 + 3 + 28 per row + 3 + 30, so 4 rows give 178 pixels.
            // It is set before InitBitmap and before DrawCanvas, which reads it for the title row.
            this.Height = BOTTOM_ROW_HEIGHT + 3 + _data.Count * 28 + BAR_MARGIN + 30;
            Graphics g = InitBitmap();
            CalcData();
            CalcPoint();
            DrawCanvas(g);
            DrawData(g);
            // CalcPoint only appends, so without clearing, a second call would find the old layout
            // at the indexes that DrawCanvas and DrawData read.
            _rctPortion.Clear();
            _rctName.Clear();
            _rctData.Clear();
            g.Dispose();
        }

        /// <summary>
        /// 初始化图表区
        /// </summary>
        public StackedBarChart()
            : base(420, 360)
        {
            // The rectangle lists are created once here and reused by every CreateBitmap.
            _rctPortion = new List<RectangleF>();
            _rctName = new List<RectangleF>();
            _rctData = new List<RectangleF>();
            _data = new List<ChartArrayData>();
            _dataColor = new List<string[]>();
        }

    }

}
