/*
 * Draws a line chart onto the bitmap that BaseChart provides, on a fixed vertical scale from 0 to
 * 100 with ten ticks. AddData puts every entry into one flat list that sets the x-axis slots and
 * labels. It also adds the entry to the current series, and an entry with an empty name and value
 * 0 closes that series and starts the next. CreateBitmap sets the two-colour palette and works out
 * the scales and origin from Width, Height and Padding. It then draws the axes, labels, dotted
 * slot dividers and the optional reference line, and last draws each series as dots joined by a
 * polyline.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Drawing.Imaging;
using System.Windows.Forms;
using ChartInternal;

namespace Common.Util.Chart
{
    public class GLineChart : BaseChart
    {
        #region 常量定义
        //最大刻度
        private const float maxGroupValue = 100;
        //最小刻度
        private const float minGroupValue = 0;
        //Y轴刻度个数
        private const int scaleY = 10;
        //左边预留空间
        private const int paddingLeft = 50;
        //下边预留空间
        private const int paddingBottom = 15;
        #endregion

        #region 颜色和画笔设置
        /// <summary>
        /// These pens are static, so every GLineChart shares them; Draw changes linePen's dash
        /// settings, and every instance then sees that change.
        /// </summary>
        private static Pen AXisPen = new Pen(new SolidBrush(ColorTranslator.FromHtml("#00A0E9")), 3f);
        private static Pen linePen = new Pen(new SolidBrush(ColorTranslator.FromHtml("#00A0E9")), 3f);
        private static Pen refLinePen = new Pen(new SolidBrush(ColorTranslator.FromHtml("#73B436")), 2f);
        #endregion

        #region 数据设置
        /// <summary>
        /// Series in insertion order; AddData always adds new points to the last one, and a
        /// separator entry opens a new one.
        /// </summary>
        private List<ChartSeries> _seriesDataArr;
        /// <summary>
        /// Every added entry, separators included, in order; an entry's index is its x slot for
        /// labels and dividers.
        /// </summary>
        private List<ChartData> _groupDataArr;

        /// <summary>
        /// Value at which a horizontal reference line is drawn; 0 or less draws no line.
        /// </summary>
        private float _refData;

        private Color[] _colors;
        private Color[] Colors
        {
            get
            {
                return _colors;
            }
            set
            {
                _colors = value;
            }
        }
        /// <summary>
        /// Pixels per data unit on the y axis, for the fixed range up to maxGroupValue.
        /// </summary>
        private float _radio;
        /// <summary>
        /// Pixel gap between neighbouring y ticks.
        /// </summary>
        private float _scaleYradio;
        /// <summary>
        /// Width in pixels of one x slot.
        /// </summary>
        private float _scaleXradio;
        /// <summary>
        /// Bottom-left corner of the plot, where both axes meet.
        /// </summary>
        private PointF _startPoint;
        #endregion

        #region 对外函数
        public void AddRefData(float refNumber)
        {
            _refData = refNumber;
        }

        /// <summary>
        /// The separator entry still goes into _groupDataArr, so it takes an x slot with an empty
        /// label; DrawLines steps over that slot when it moves on to the next series.
        /// </summary>
        public void AddData(string name, float value)
        {
            ChartData groudp = new ChartData(name, value);
            _groupDataArr.Add(groudp);

            // Makes sure a last series exists before it is indexed below.
            if (_seriesDataArr.Count == 0)
            {
                _seriesDataArr.Add(new ChartSeries());
            }
            // An empty name with value 0 is a separator: it adds no point, and the points that
            // follow go into a fresh series.
            if (string.IsNullOrEmpty(name) && value == 0)
            {
                _seriesDataArr.Add(new ChartSeries());
            }
            else
            {
                List<ChartData> list = _seriesDataArr[_seriesDataArr.Count - 1].GetPoints();
                // A new series has no list yet, so one is created with its first point.
                if (list == null)
                {
                    _seriesDataArr[_seriesDataArr.Count - 1].SetPoints(new List<ChartData>());
                }

                _seriesDataArr[_seriesDataArr.Count - 1].GetPoints().Add(groudp);
            }
        }
        #endregion

        #region 内部方法
        private void InitValue()
        {
            // Height left for the plot after Padding and the bottom label strip. For example, with
            // Height 360 and Padding 20 this is 360 - 20 - 15 = 325, so _radio is 3.25 and a value
            // of 40 sits 130 pixels above the origin.
            float realLineWidth = (float)Height - Padding - paddingBottom;
            _radio = realLineWidth / maxGroupValue;
            // With no entries, the tick and slot sizes keep their earlier values, which avoids
            // dividing by the zero count.
            if (_groupDataArr.Count != 0)
            {
                _scaleYradio = realLineWidth / (float)scaleY;
                //剩余空间除以数据个数
                _scaleXradio = (Width - Padding - paddingLeft) / _groupDataArr.Count;
            }
        }
        /// <summary>
        /// 计算起点
        /// </summary>
        private void InitStartPoint()
        {
            // X sits after the left label margin; Y leaves half of Padding plus the bottom strip
            // for the x labels under the axis.
            _startPoint = new PointF((float)paddingLeft, (float)Height - (int)Padding / 2 - paddingBottom);
        }

        private void Draw(Graphics g)
        {
            //纵坐标
            g.DrawLine(AXisPen, _startPoint, new PointF(_startPoint.X, (int)Padding / 2));
            //横坐标
            g.DrawLine(AXisPen, _startPoint, new PointF((int)Width - (int)Padding / 2, _startPoint.Y));

            #region 纵坐标
            // Eleven labels from 0 to 100 in steps of 10: i times the range (100) divided by
            // scaleY, so i = 3 gives 30. Each label is right-aligned to end at the y axis, with
            // its top at the tick height.
            for (int i = 0; i <= scaleY; i++)
            {
                float startX = (int)Padding / 2;
                float startY = _startPoint.Y - (float)i * _scaleYradio;
                int itemValue = i * (int)(maxGroupValue - minGroupValue) / scaleY;

                Size txtSize = TextRenderer.MeasureText(string.Format("{0}", itemValue), _fontArial10);
                g.DrawString(string.Format("{0}", itemValue), _fontArial10, Brushes.Black, startX + (paddingLeft - txtSize.Width), startY);
            }
            #endregion;
            #region 横坐标
            for (int i = 0; i < _groupDataArr.Count; i++)
            {
                float startX = _startPoint.X + (float)i * _scaleXradio;
                float startY = _startPoint.Y;
                string itemValue = _groupDataArr[i].Name;

                Size txtSize = TextRenderer.MeasureText(itemValue, _fontYH10);
                // The label is centred in its slot by shifting it half of the slot width minus the
                // text width.
                g.DrawString(itemValue, _fontYH10, Brushes.Black, startX + (_scaleXradio - txtSize.Width) / 2, startY);
            }

            //竖直虚线
            for (int i = 1; i <= _groupDataArr.Count; i++)
            {
                // Dividers sit at the right edge of each slot and run from the axis up to the top
                // of the bitmap.
                float startX = _startPoint.X + (float)i * _scaleXradio;
                float startY = _startPoint.Y;

                // The dash style is set on the shared static linePen on each pass.
                linePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                linePen.DashCap = System.Drawing.Drawing2D.DashCap.Triangle;
                g.DrawLine(linePen, new PointF(startX, startY), new PointF(startX, 0));
            }
            #endregion
            #region 参考线
            float refY;
            // Only a positive reference value draws a line; it runs from the y axis to the full
            // Width.
            if (_refData > 0)
            {
                refY = _startPoint.Y - _radio * _refData;
                g.DrawLine(refLinePen, new PointF(_startPoint.X, refY), new PointF(Width, refY));
            }
            #endregion
        }
        /// <summary>
        /// 画折线部分
        /// </summary>
        private void DrawLines(Graphics g)
        {
            // lineKey is a slot index that runs across all series, so each series carries on where
            // the previous one ended; groupIndex counts only the series that are drawn and picks
            // their colour.
            int lineKey = 0;
            int groupIndex = 0;

            foreach (ChartSeries groupData in _seriesDataArr)
            {
                // A series with no points, such as one opened by a separator before any point, is
                // skipped without moving lineKey.
                if (groupData.GetPoints() != null && groupData.GetPoints().Count > 0)
                {
                    // Colours cycle through Colors; with the two set in CreateBitmap, drawn series
                    // alternate between them.
                    SolidBrush brush = new SolidBrush(Colors[groupIndex % Colors.Length]);
                    Pen pen = new Pen(brush, 2f);

                    List<PointF> sizeArr = new List<PointF>();
                    foreach (ChartData data in groupData.GetPoints())
                    {
                        // X is the middle of slot lineKey; for example, a slot width of 40 and
                        // lineKey 2 give origin X + 80 + 20. Y rises from the origin by _radio per
                        // unit.
                        PointF p = new PointF();
                        //计算点的位置
                        p.X = _startPoint.X + (lineKey * _scaleXradio) + _scaleXradio / 2;
                        p.Y = _startPoint.Y - _radio * data.Value;

                        // Each point gets a 10-pixel dot centred on it.
                        g.FillEllipse(brush, (int)p.X - 5, (int)p.Y - 5, 10, 10);
                        sizeArr.Add(p);
                        lineKey++;
                    }
                    // A polyline needs at least two points, so a one-point series shows only its
                    // dot.
                    if (sizeArr.Count > 1)
                    {
                        g.DrawLines(pen, sizeArr.ToArray());
                    }
                    pen.Dispose();
                    brush.Dispose();
                    // This extra step skips the slot that the separator after this series holds in
                    // _groupDataArr, so points stay under their labels.
                    lineKey++;
                    groupIndex++;
                }
            }
        }
        #endregion

        public GLineChart():
            base(420, 360)
        {
            // Both lists start empty, so AddData can append straight away.
            _seriesDataArr = new List<ChartSeries>();
            _groupDataArr = new List<ChartData>();
        }

        protected override void CreateBitmap()
        {
            // The palette is rebuilt on every call, before drawing.
            List<Color> colorList = new List<Color>();
            colorList.Add(ColorTranslator.FromHtml("#00A0E9"));
            colorList.Add(ColorTranslator.FromHtml("#F39801"));
            Colors = colorList.ToArray();

            Graphics g = InitBitmap();

            // The scales and origin must be set before Draw and DrawLines read them; the lines are
            // drawn last so they lie over the grid and dividers.
            InitValue();
            InitStartPoint();
            Draw(g);
            DrawLines(g);

            // The Graphics from InitBitmap is disposed here once drawing is done.
            g.Dispose();
        }
    }
}
