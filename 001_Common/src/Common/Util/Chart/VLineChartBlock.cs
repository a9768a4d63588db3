/*
 * Draws a banded grid chart with one row per item and its name in a left column. The value range
 * is split into equal bands shown as columns, and the band holding each item's value is
 * highlighted with a dot and the value. An orange polyline joins the dots from top to bottom, and
 * a title bar runs along the bottom. CreateBitmap sets the height, then Preprocess sizes the bands
 * and columns, CreateTitle builds the cell rectangles, SearchActiveRect picks one cell per row,
 * and the two draw passes paint them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using WindowLayout;

namespace Common.Util.Chart {
    /// <summary>
    /// 垂直线形图，轴线垂直，天线为横向，比如表达用时
    /// </summary>
    public class VLineChartBlock : BaseChart {
        /// <summary>
        /// Number of value bands shown as columns; it is at least 1 after Preprocess whenever the
        /// largest value is not negative.
        /// </summary>
        int pointCount = 0;

        /// <summary>
        /// Height of the bottom title bar; it is also counted into the bitmap height.
        /// </summary>
        int groupHeight = 30;
        /// <summary>
        /// Gap between columns, and between the name column and the first band.
        /// </summary>
        int lineHeight = 3;
        /// <summary>
        /// Height used to center text vertically in the header and name cells.
        /// </summary>
        int topHeight = 25;
        int rowHeight = 28;           //行间距

        /// <summary>
        /// Value span of one band: 1 when the largest value is under 10, otherwise 10.
        /// </summary>
        int groupUnit;

        /// <summary>
        /// Width of the name column: the measured width of the longest name plus 10.
        /// </summary>
        int width = 0;
        float pointSpace;             //点与点之间的距离

        private static SolidBrush _brushFontWhite;
        private static SolidBrush _brushBlue2;
        private static SolidBrush _brushBlue1;
        private static SolidBrush _brushOrange;
        private static Pen _penOrange;
        private static Brush _brushFontBLACK;

        /// <summary>
        /// topTitle[0] is the corner cell above the names; topTitle[1..pointCount] are the band
        /// headers.
        /// </summary>
        List<RectangleF> topTitle;
        List<RectangleF> leftTitle;
        List<RectangleF> valueRect;

        /// <summary>
        /// Cells for each item row, each tagged with its band bounds in Column and ColumnEnd.
        /// </summary>
        List<List<LayoutBounds>> rects;

        List<ChartData> allDatas;

        static VLineChartBlock() {
            _brushFontWhite = new SolidBrush(Color.White);
            _brushBlue2 = new SolidBrush(ColorTranslator.FromHtml("#CBE8F6"));
            _brushBlue1 = new SolidBrush(ColorTranslator.FromHtml("#00A0E9"));
            _brushOrange = new SolidBrush(ColorTranslator.FromHtml("#F4A343"));
            _penOrange = new Pen(new SolidBrush(ColorTranslator.FromHtml("#F0A64F")), 3f);
            _brushFontBLACK = Brushes.Black;
        }

        public void AddData(string name, float value) {
            ChartData data = new ChartData(name, value);
            this.allDatas.Add(data);
        }

        public void AddData(ChartData data) {
            this.allDatas.Add(data);
        }

        public void AddData(ChartData[] data) {
            this.allDatas.AddRange(data);
        }

        public VLineChartBlock() : base(420, 360) {
            this.groupUnit = 10;
            this.topTitle = new List<RectangleF>();
            this.leftTitle = new List<RectangleF>();
            this.valueRect = new List<RectangleF>();
            this.rects = new List<List<LayoutBounds>>();
            this.allDatas = new List<ChartData>();
        }

        /// <summary>
        /// Example: a largest value of 23 gives band size 10, two whole bands plus one for the
        /// remainder, so 3 columns covering up to 30. A largest value of 7 gives band size 1 and 7
        /// columns, and a largest value of 0 gives 0 bands, raised to 1. Max throws when no item
        /// has been added.
        /// </summary>
        private void Preprocess() {
            float max = allDatas.Select(x => x.Value).Max();
            string left = "";
            // Below 10 the column unit drops to 1 so the grid still has several columns.
            this.groupUnit = max < 10 ? 1 : 10;
            pointCount = (int)max / groupUnit;

            if (max % groupUnit != 0) {
                pointCount++;
            }
            if (pointCount == 0) {
                pointCount = 1;
            }
            
            int maxLength = 0;
            foreach (ChartData data in allDatas) {
                if (data.Name.Length > maxLength) {
                    left = data.Name;
                    maxLength = left.Length;
                }
            }
            Size size = TextRenderer.MeasureText(left, _fontYH10);
            width = size.Width + 10;
            // Each band takes pointSpace plus one lineHeight gap. Example: 300 px left after the
            // name column and the first gap, over 3 bands, gives 100 px each, so each column is 97
            // px wide.
            pointSpace = (Width - Padding - width - lineHeight) / pointCount - lineHeight;
        }

        private void CreateTitle() {
            RectangleF rect;
            float X, Y, H, W;
            X = Padding / 2;
            Y = Padding / 2;
            W = width;
            H = 25;
            //组标题矩形
            rect = new RectangleF(X, Y, W, H);
            topTitle.Add(rect);

            for (int j = 0; j < pointCount; j++) {
                X = Padding / 2 + width + lineHeight + (j) * (pointSpace + lineHeight);
                W = pointSpace;
                rect = new RectangleF(X, Y, W, H);
                topTitle.Add(rect);
            }

            for (int i = 0; i < allDatas.Count; i++) {
                X = Padding / 2;
                // Row i sits one rowHeight below the header row, so item 0 is on the second row;
                // cells are 25 px tall, leaving 3 px between rows.
                Y = Padding / 2 + (i + 1) * rowHeight;
                W = width;
                H = 25;
                rect = new RectangleF(X, Y, W, H);
                leftTitle.Add(rect);
            }

            for (int i = 0; i < allDatas.Count; i++) {
                Y = Padding / 2 + (i + 1) * rowHeight;
                List<LayoutBounds> ls = new List<LayoutBounds>();
                for (int j = 0; j < pointCount; j++) {
                    X = Padding / 2 + width + lineHeight + (j) * (pointSpace + lineHeight);
                    W = pointSpace;
                    H = 25;
                    rect = new RectangleF(X, Y, W, H);
                    LayoutBounds timeRect = default(LayoutBounds);
                    timeRect.Bounds = rect;
                    // Band j covers values above j * groupUnit up to and including (j + 1) *
                    // groupUnit.
                    timeRect.Column = j * groupUnit;
                    timeRect.ColumnEnd = (j + 1) * groupUnit;
                    ls.Add(timeRect);
                }
                rects.Add(ls);
            }
        }

        /// <summary>
        /// For each row, picks the first cell whose band holds the value, with the lower bound
        /// excluded. With band size 10, a value of 20 falls in (10, 20], the second column, and 23
        /// falls in the third. Values of 0 or less take the first cell. When the largest value is
        /// not negative, the bands reach it, so every item gets exactly one cell and valueRect
        /// lines up with allDatas by index.
        /// </summary>
        private void SearchActiveRect() {
            int i = 0;
            int j = 0;
            foreach (List<LayoutBounds> li in rects) {
                ChartData data = this.allDatas[i];
                j = 0;
                foreach (LayoutBounds rt in li) {
                    if (data.Value <= 0
                        || (data.Value > rt.Column && data.Value <= rt.ColumnEnd)) {
                        this.valueRect.Add(rt.Bounds);
                        break;
                    }
                    j++;
                }
                i++;
            }
        }

        /// <summary>
        /// 标题栏、名称栏及数据格背景绘制
        /// </summary>
        private void DrawBackground(Graphics g) {
            //绘制顶部标题栏
            g.FillRectangles(_brushBlue1, topTitle.ToArray());

            //顶部刻度文本
            for (int i = 1; i <= pointCount; i++) {
                // Starting at 1 skips the corner cell; each header shows its band's upper bound,
                // centered in the column.
                RectangleF topRect = topTitle[i];
                string text = ((i) * groupUnit).ToString();
                Size textSize = TextRenderer.MeasureText(text, _fontArial10);
                g.DrawString(text, _fontArial10, _brushFontWhite,
                    topRect.Left + (pointSpace - textSize.Width) / 2f,
                    topRect.Top + (topHeight - textSize.Height) / 2);
            }
            //左侧名称栏
            g.FillRectangles(_brushBlue2, leftTitle.ToArray());

            //左侧名称文本
            for (int i = 0; i < allDatas.Count; i++) {
                RectangleF leftRect = leftTitle[i];
                Size textSize = TextRenderer.MeasureText(allDatas[i].Name, _fontYH10);
                g.DrawString(allDatas[i].Name, _fontYH10, _brushFontBLACK,
                    leftRect.Left + (width - textSize.Width) / 2,
                    leftRect.Top + (topHeight - textSize.Height) / 2);
            }

            // Every grid cell gets the light background here; DrawCurveSingle later overpaints the
            // chosen cells dark blue.
            List<RectangleF> rectList = new List<RectangleF>();

            foreach (List<LayoutBounds> li in rects) {
                foreach (LayoutBounds r in li) {
                    rectList.Add(r.Bounds);
                }
            }
            g.FillRectangles(_brushBlue2, rectList.ToArray());
        }

        private void DrawCurveSingle(Graphics g) {
            List<PointF> points = new List<PointF>();
            if (valueRect.Count > 0) {
                g.FillRectangles(_brushBlue1, valueRect.ToArray());

                PointF p;
                RectangleF rect;
                // These locals shadow the width field and hold the center of the chosen cell.
                float width, height;
                for (int j = 0; j < allDatas.Count; j++) {
                    rect = valueRect[j];

                    width = rect.Left + rect.Width / 2;
                    height = rect.Top + rect.Height / 2;
                    g.FillEllipse(_brushOrange, width - 6f, height - 6f, 12f, 12f);

                    p = new PointF(width, height);
                    points.Add(p);
                }

                // A polyline needs two points, so a single item shows only its dot.
                if (points.Count > 1) {
                    g.DrawLines(_penOrange, points.ToArray());
                }

                for (int i = 0; i < allDatas.Count; i++) {
                    string TOREDAY = allDatas[i].Value.ToString();
                    RectangleF rect2 = valueRect[i];
                    Size textSize = TextRenderer.MeasureText(TOREDAY, _fontArial10);
                    g.DrawString(TOREDAY, _fontArial10, _brushFontWhite,
                        rect2.Left + (rect2.Width - textSize.Width) / 2f,
                        rect2.Top + (rect2.Height - textSize.Height) / 2f);
                }
            }

            // The title bar sits at the bottom, groupHeight tall, spanning the width inside the
            // padding.
            float titletTop = Height - Padding / 2 - lineHeight - groupHeight;
            g.FillRectangle(_brushBlue1, this.Padding / 2, titletTop, (Width - Padding), 30);
            Size size = TextRenderer.MeasureText(Title, _fontArial10);
            g.DrawString(Title, _fontArial10, _brushFontWhite,
                (Width - Padding - size.Width) / 2,
                titletTop + size.Height / 2);
        }

        protected override void CreateBitmap() {
            // One header row plus one row per item, the title bar, a 3 px gap and the padding. It
            // is set before InitBitmap and before the layout steps read Height. Example: 5 items
            // give 28 * 6 + 30 + 3 = 201 px plus Padding.
            base.Height = rowHeight * (allDatas.Count + 1) + groupHeight + 3 + Padding;
            Graphics g = this.InitBitmap();
            this.Preprocess();
            this.CreateTitle();
            this.SearchActiveRect();
            this.DrawBackground(g);
            this.DrawCurveSingle(g);

            // These lists are cleared so a later draw rebuilds them.
            valueRect.Clear();
            // allDatas is not cleared, so items added earlier appear again in later drawings.
            topTitle.Clear();
            rects.Clear();
            leftTitle.Clear();
            g.Dispose();
        }
    }
}
