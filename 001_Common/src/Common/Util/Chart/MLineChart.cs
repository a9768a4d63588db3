/*
 * Draws a multi-series line chart: AddPeriod supplies the X labels, AddData the series, and
 * MaxValue the top of the Y scale. CreateBitmap runs PrepareActivePath first, which turns the
 * label height, the chart size and MaxValue into an origin and pixel scales kept in fields.
 * DrawAxis and DrawCurveSingle then read those fields. Value i of every series is drawn at the X
 * of period i, and Y runs linearly from 0 at the axis to MaxValue at the top.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Common.Util.Chart {
    public class MLineChart : BaseChart {

        /// <summary>
        /// Room left of the plot for the Y labels, which end 10 px before the plot;
        /// PtzLongitudinalLeft and PtzLongitudinalRight are both taken from the width to give the
        /// axis length.
        /// </summary>
        private const int PtzLongitudinalLeft = 50;
        private const int PtzLongitudinalRight = 40;

        private List<GroupData> datas;
        private List<string> period;

        private PointF axisPoint;      //轴线起始点    
        /// <summary>
        /// PrepareActivePath overwrites this with the measured height of the longest period label.
        /// </summary>
        int pointHeight = 20;          // 点高度
        /// <summary>
        /// Value units per Y gridline step; DrawAxis labels step i as i * 10, which matches this
        /// value.
        /// </summary>
        const int pointCount = 10;

        float _pointSpace;            //点与点之间的距离

        float unitHeight;             //v轴单位高度

        float valueHeight;            //单位数值高度

        float unitLength;            //轴线长度 

        private static Pen _penGRAY3;   //灰色3像素

        private static Pen _penGray2; //浅灰色1.5像素
               /// <summary>
               /// The plot height is divided by this, so it must be positive for the scales to be
               /// finite.
               /// </summary>
               public float MaxValue { get; set; }

        static MLineChart() {
            _penGRAY3 = new Pen(new SolidBrush(ColorTranslator.FromHtml("#BFBFBF")), 3f);
            _penGray2 = new Pen(new SolidBrush(ColorTranslator.FromHtml("#EBEBEB")), 1.5f);
        }

        public MLineChart() : base(420, 360) {
            this.datas = new List<GroupData>();
            this.period = new List<string>();
            this.pointHeight = 20;
            this.MaxValue = 100;
        }

        public void AddData(GroupData data) {
            this.datas.Add(data);
        }

        public void AddPeriod(string period) {
            this.period.Add(period);
        }

        /// <summary>
        /// Fills the layout fields that both drawing passes read. Example: with 300 px of plot
        /// height and MaxValue 100, valueHeight is 3 px per unit and unitHeight is 30 px per
        /// 10-unit step. unitHeight is set only when there is at least one period, and _pointSpace
        /// only when there are at least two; otherwise each keeps its earlier value, which is 0 on
        /// a new chart.
        /// </summary>
        private void PrepareActivePath() {
            string left = "";
            // Picks the longest label by character count, then measures its pixel height.
            foreach (string s in this.period) {
                if (left.Length < s.Length) {
                    left = s;
                }
            }

            Size size = TextRenderer.MeasureText(left, _fontYH10);
            this.pointHeight = size.Height;

            this.axisPoint = new PointF(50, (this.Height - this.Padding / 2 - pointHeight));

            this.unitLength = Width - Padding - PtzLongitudinalLeft - PtzLongitudinalRight;

            // This local is the whole plot height; the field of the same name gets the per-step
            // height below.
            float unitHeight = (Height - Padding - pointHeight);

            this.valueHeight = unitHeight / (this.MaxValue - 0f);

            if (this.period.Count > 0) {
                this.unitHeight = unitHeight / ((this.MaxValue - 0f) / (float)pointCount);
                if (this.period.Count > 1) {
                    this._pointSpace = unitLength / (period.Count - 1);
                }
            }
        }

        /// <summary>
        /// 绘制坐标系统
        /// </summary>
        private void DrawAxis(Graphics g) {

            g.DrawLine(_penGRAY3, axisPoint, new PointF(axisPoint.X, Padding / 2));
            g.DrawLine(_penGRAY3, axisPoint, new PointF(Width - Padding / 2, axisPoint.Y));

            float temp = (this.MaxValue - 0f) / (float)pointCount;
            // Labels run from 0 up to the last whole step not above MaxValue; there is no gridline
            // at i = 0 because the X axis lies there.
            for (int i = 0; i <= temp; i++) {
                float X = Padding / 2;
                float Y = axisPoint.Y - i * unitHeight;

                string text = string.Format("{0}", i * 10);

                Size textSize = TextRenderer.MeasureText(text, _fontArial10);
                g.DrawString(text, _fontArial10, Brushes.Black, X + (PtzLongitudinalLeft - textSize.Width) - 10, Y);

                if (i > 0) {
                    g.DrawLine(_penGray2, axisPoint.X, Y, axisPoint.X + unitLength, Y);
                }
            }

            // A MaxValue that is not a multiple of 10 gets an extra top label. Example: 95 gives
            // labels 0 to 90 with remainder 5, and "95" is placed 9 + 0.5 steps up.
            float remainder = (this.MaxValue - 0f) % pointCount;
            if (remainder != 0) {
                float X = Padding / 2;
                float Y = axisPoint.Y - ((int)(MaxValue - 0f) / pointCount + remainder / pointCount) * unitHeight;
                string text = string.Format("{0}", MaxValue);
                Size textSize = TextRenderer.MeasureText(text, _fontArial10);
                g.DrawString(text, _fontArial10, Brushes.Black, X + (PtzLongitudinalLeft - textSize.Width) - 10, Y);
            }
            for (int i = 0; i < period.Count; i++) {
                float X = axisPoint.X + i * _pointSpace;
                float Y = axisPoint.Y;
                string text = period[i];
                Size textSize = TextRenderer.MeasureText(text, _fontYH10);
                g.DrawString(text, _fontYH10, Brushes.Black, X, Y);
            }

            for (int i = 1; i <= period.Count; i++) {
                float X = axisPoint.X + i * _pointSpace;
                float Y = axisPoint.Y;
                g.DrawLine(_penGray2, X, Y, X, 0);
            }
        }

        /// <summary>
        /// Each non-null value draws a 10 px dot. A 2 px segment joins it back to the previous
        /// value only when that value is also non-null, so a null leaves a gap in the line. An
        /// empty LineColor is set to green on the series itself.
        /// </summary>
        private void DrawCurveSingle(Graphics g) {

            foreach (GroupData data in datas) {
                SolidBrush drawBrush;
                if (string.IsNullOrEmpty(data.LineColor)) {
                    data.LineColor = "#00FF00";
                }
                drawBrush = new SolidBrush(ColorTranslator.FromHtml(data.LineColor));

                Pen lineColor = new Pen(new SolidBrush(ColorTranslator.FromHtml(data.LineColor)), 2);

                for (int i = 0; i < data.GetValueList().Count; i++) {
                    float? value = data.GetValueList()[i];

                    if (value != null) {
                        float X = axisPoint.X + i * _pointSpace;
                        float Y = axisPoint.Y - valueHeight * (float)value;
                        g.FillEllipse(drawBrush, X - 5, Y - 5, 10, 10);

                        if (i > 0 && data.GetValueList()[i - 1] != null) {
                            float temp = (float)data.GetValueList()[i - 1];

                            float backLastPointX = axisPoint.X + (i - 1) * _pointSpace;
                            float backLastPointY = axisPoint.Y - valueHeight * temp;

                            g.DrawLine(lineColor, backLastPointX, backLastPointY, X, Y);
                        }
                    }
                }

                drawBrush.Dispose();
                lineColor.Dispose();
            }
        }

        /// <summary>
        /// The layout pass must run before both drawing passes, and the grid is drawn first so the
        /// curves paint over it.
        /// </summary>
        protected override void CreateBitmap() {
            Graphics g = this.InitBitmap();
            this.PrepareActivePath();
            this.DrawAxis(g);
            this.DrawCurveSingle(g);
            g.Dispose();
        }

        /// <summary>
        /// One series, where value i belongs to period i and null marks a missing point;
        /// GetValueList hands out the live list, not a copy.
        /// </summary>
        public class GroupData {
            private List<float?> valueList;
            public GroupData() {
                this.valueList = new List<float?>();
            }

            public String LineColor { get; set; }

            public String Name { get; set; }

            public void AddValue(float? data) {
                this.valueList.Add(data);
            }

            public List<float?> GetValueList() {
                return this.valueList;
            }
        }

    }
}
