/*
 * Draws a chart in which each data item gets a 36-pixel row. The item's name goes in a left
 * column, and its value is plotted as a point along a horizontal value axis. The points are joined
 * by a line, coloured by value ranges, and the ranges are also painted as background bands.
 * Callers add data and ranges first; CreateBitmap then runs LoadColorValue, LoadRect, LoadPoint
 * and DrawValue in that order, and each stage fills instance fields (scale factors, axis origin,
 * row rectangles, point lists) that the next one reads. The per-row lists are emptied after each
 * drawing so the bitmap can be built again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Common.Util.Chart
{
    /// <summary>
    /// 竖条（垂直竖条图）图表（带区间）
    /// </summary>
    public class VLineChartRange : BaseChart
    {
        const int BarHeight = 30;//名称文字居中使用的高度
        const int GridSpace = 6;//x轴与最后一项的间隔
        const int SpaceWidth = 10;//间隔，值表左侧间隔，矩形右侧间隔
        const int NameWidth2 = 10;//输入的数据名称最大长度转成宽度的微调
        const float ItemHeight = 5.0f;//结束点的半径
        /// <summary>
        /// Extra pixels added to the bitmap height in CreateBitmap, beyond the rows and padding.
        /// </summary>
        const int AddHeight = 12;
        const int PointRadio = 4;//区间的左侧偏移
        const float GridCount = 5f;//值表格线数量
        /// <summary>
        /// Bounds of the value axis, set in LoadColorValue from MinValue/MaxValue or from the data.
        /// </summary>
        private float _ValueMax;
        private float _ValueMin;
        private int _RectWidth;
        /// <summary>
        /// _da is the value covered by one grid step, _db the pixels per grid step, and _d the
        /// pixels per value unit; LoadColorValue computes all three.
        /// </summary>
        private float _da;
        private float _db;
        private float _d;
        /// <summary>
        /// Origin of the axes: X is the right edge of the name column, Y is the horizontal axis
        /// below the last row; set by LoadRect.
        /// </summary>
        private PointF _leftBottomPoint;
        /// <summary>
        /// _rectList, _ItemPointList and _valueList hold one entry per item in _Values order, so
        /// index i refers to the same item in each; they are filled while drawing and emptied
        /// afterwards.
        /// </summary>
        private List<RectangleF> _rectList;
        private List<float> _ItemPointList;
        private List<PointF> _valueList;
        /// <summary>
        /// Static pens shared by all instances; _LinePen1 draws the axes and _LinePen2 draws the
        /// connecting line.
        /// </summary>
        private static Pen _LinePen1 = new Pen(new SolidBrush(ColorTranslator.FromHtml("#A6A6A6")), 4);
        private static Pen _LinePen2 = new Pen(new SolidBrush(ColorTranslator.FromHtml("#A4A4A4")), 2);
        private List<ChartData> _Values;

        private List<ColorRange> _RangList;

        /// <summary>
        /// A value band: a point whose value lies in [Start, End], both ends inclusive, is filled
        /// with ForeColor, and the band itself is filled with BackColor; both are HTML colour
        /// strings parsed by ColorTranslator.FromHtml.
        /// </summary>
        private struct ColorRange
        {
            public float Start;
            public float End;
            public string ForeColor;
            public string BackColor;
        }

        /// <summary>
        /// 指定最大值，不指定就用数据中的最大值
        /// </summary>
        public float? MaxValue { get; set; }
        /// <summary>
        /// 指定最小值，不指定就用数据中的最小值
        /// </summary>
        public float? MinValue { get; set; }

        /// <summary>
        /// 增加一个区间颜色
        /// </summary>
        /// <param name="StartValue"></param>
        /// <param name="EndValue"></param>
        /// <param name="ForeColor"></param>
        /// <param name="BackColor"></param>
        public void AddRangeColor(float StartValue, float EndValue, string ForeColor, string BackColor)
        {
            // Ranges keep their insertion order; where ranges overlap, the earliest added one
            // colours a point, while later bands paint over earlier ones in the background.
            var rang=new ColorRange();
            rang.BackColor=BackColor;
            rang.End=EndValue;
            rang.ForeColor = ForeColor;
            rang.Start=StartValue;

            _RangList.Add(rang);
        }

        /// <summary>
        /// 增加图标数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void AddData(string name, float value)
        {
            ChartData c = new ChartData(name, value);
            _Values.Add(c);
        }
        /// <summary>
        /// 增加项
        /// </summary>
        /// <param name="data"></param>
        public void AddData(ChartData data)
        {
            _Values.Add(data);
        }
        /// <summary>
        /// 增加批量项
        /// </summary>
        /// <param name="data"></param>
        public void AddData(ChartData[] data)
        {
            _Values.AddRange(data);
        }

        private void LoadColorValue()
        {
            // With no data and no explicit bound, Max and Min on the empty sequence throw
            // InvalidOperationException.
            if (MaxValue == null)
                _ValueMax = _Values.Select(c => c.Value).Max();
            else
                _ValueMax = (float)MaxValue.Value;

            if (MinValue == null)
                _ValueMin = _Values.Select(c => c.Value).Min();
            else
                _ValueMin = (float)MinValue.Value;

            //条形图名称左右预留空间最大值
            string maxName = "";
            int maxNameLen = 0;
            // Picks the longest name by character count (the first one on ties); its rendered
            // width sizes the name column.
            foreach (var d in _Values)
            {
                if (d.Name.Length > maxNameLen)
                {
                    maxName = d.Name;
                    maxNameLen = maxName.Length;
                }
            }
            Size maxNameSize = TextRenderer.MeasureText(maxName, _fontYH10);//wf Graphics内在的计算文件长度方法
            _RectWidth = maxNameSize.Width + NameWidth2;//文件长度+微调
            // Example with Width 420, Padding 20 and _RectWidth 60: totalWidth = 420 - 20 - 60 -
            // 10 = 330, so for values 0..100 each of the 5 grid steps covers 20 units and 66 px,
            // and _d = 3.3 px per unit.
            float totalWidth = Width - Padding - _RectWidth - SpaceWidth;//可用长度
            _da = (_ValueMax - _ValueMin) / GridCount;//一条线代表的值
            _db = totalWidth / GridCount;//值表格线间隔
            float range = _ValueMax - _ValueMin;
            // Only _d is protected from division by zero when max equals min; _da is then 0, so
            // all tick labels show the same value.
            if (range == 0)
                range = 1.0f;
            _d = totalWidth / range;//一个值对应的像素
        }
        private void LoadRect()
        {
            float endPoint = 0;
            for (int i = 0; i < _Values.Count; i++)
            {
                // Each item gets a 36 px row starting at Padding/2, and its plot Y is the row's
                // midpoint (top + 18).
                float x = Padding / 2;
                float y = Padding / 2 + i * 36;
                float w = _RectWidth;
                float h = 36f;
                endPoint = Padding / 2 + i * 36 + 18;
                _ItemPointList.Add(endPoint);

                RectangleF rect = new RectangleF(x, y, w, h);
                _rectList.Add(rect);
                // After the loop, endPoint is the last row's midpoint plus GridSpace and becomes
                // the horizontal axis; with no items it stays 0.
                endPoint += GridSpace;//每一个值x轴的位置
            }
            _leftBottomPoint = new PointF(_RectWidth, endPoint);//_leftBottomPoint 的值赋值为，y轴和坐标轴的交点
        }
        private void LoadPoint()
        {
            for (int i = 0; i < _Values.Count; i++)
            {
                ChartData c = _Values[i];
                // Continuing the example above, a value of 50 lands at 60 + (50 - 0) * 3.3 = 225.
                float x = _leftBottomPoint.X + (c.Value - _ValueMin) * _d;
                float y = _ItemPointList[i];
                PointF f = new PointF(x, y);
                _valueList.Add(f);
            }
        }
        private void DrawValue(Graphics g)
        {
            //竖线
            g.DrawLine(_LinePen1, _leftBottomPoint, new PointF(_leftBottomPoint.X, Padding / 2));
            //横线
            g.DrawLine(_LinePen1, _leftBottomPoint, new PointF(Width - Padding / 2, _leftBottomPoint.Y));
            //区间
            for (int i = 0; i < _RangList.Count; i++)
            {
                var rStyle = _RangList[i];
                // A band starts PointRadio px to the right of its scaled Start and is (End -
                // Start) * _d wide; its height covers the rows less Padding and PointRadio.
                float x = _leftBottomPoint.X + PointRadio + (rStyle.Start - _ValueMin) * _d;
                float y = Padding / 2;
                float r = (rStyle.End - rStyle.Start) * _d;
                float h = 36 * _Values.Count - Padding-PointRadio;
                var b = new SolidBrush(ColorTranslator.FromHtml(rStyle.BackColor));

                g.FillRectangle(b, x, y, r, h);
                b.Dispose();
            }
            //连接线条
            if (_valueList.Count > 1)
            {
                g.DrawLines(_LinePen2, _valueList.ToArray());
            }
            //点
            for (int i = 0; i < _Values.Count; i++)
            {
                PointF p = _valueList[i];
                ChartData c = _Values[i];
                SolidBrush b = null;
                // The first matching range sets the colour; a value inside no range gets no dot.
                foreach (var rStyle in _RangList)
                {
                    if (c.Value >= rStyle.Start && c.Value <= rStyle.End)
                    {
                        b = new SolidBrush(ColorTranslator.FromHtml(rStyle.ForeColor));
                        break;
                    }
                }
                if (b != null)
                {
                    g.FillEllipse(b, p.X - ItemHeight, p.Y - ItemHeight, ItemHeight + ItemHeight, ItemHeight + ItemHeight);
                    b.Dispose();
                }
            }
            //x刻度文字
            string str = null;
            Size s = TextRenderer.MeasureText(_ValueMin.ToString(), _fontYH10);
            str = string.Format("{0}", _ValueMin);
            g.DrawString(str, _fontYH10, Brushes.Black, _leftBottomPoint.X - s.Width / 2, _leftBottomPoint.Y + 2);
            for (int i = 1; i < GridCount; i++)
            {
                str = string.Format("{0}", i * _da + _ValueMin);
                s = TextRenderer.MeasureText(str, _fontArial10);
                g.DrawString(str, _fontYH10, Brushes.Black, _leftBottomPoint.X + i * _db - s.Width / 2, _leftBottomPoint.Y + 2);
            }
            s = TextRenderer.MeasureText(_ValueMax.ToString(), _fontYH10);
            str = string.Format("{0}", _ValueMax);
            g.DrawString(str, _fontYH10, Brushes.Black, _leftBottomPoint.X + GridCount * _db - s.Width / 2, _leftBottomPoint.Y + 2);

            //y刻度文字以及矩形中数据量值格式化
            for (int i = 0; i < _Values.Count; i++)
            {
                var rf = _rectList[i];
                var sf = TextRenderer.MeasureText(_Values[i].Name, _fontYH10);
                // The name is centred horizontally in the name column and vertically within
                // BarHeight (30 px) from the row's top, not within the full 36 px row.
                g.DrawString(_Values[i].Name, _fontYH10, Brushes.Black, rf.Left + (_RectWidth - sf.Width) / 2, rf.Top + (BarHeight - sf.Height) / 2);
            }
        }
        /// <summary>
        /// 必须实现的方法，用来在_bitmap中画图
        /// </summary>
        protected override void CreateBitmap()
        {
            //主体高度根据数据项高度定义
            Height = 36 * _Values.Count + Padding + AddHeight;
            //自动生成图表
            Graphics g = InitBitmap();
            // Height is set from the item count before drawing; the stages must run in this order
            // because each reads fields that the previous one set.
            LoadColorValue();            //初始化最大值最小值
            LoadRect();                  //外面矩形展示
            LoadPoint();                 //连线展示
            DrawValue(g);                //画图
            // The Load methods append to these lists, so clearing them keeps a later CreateBitmap
            // from plotting stale entries.
            _rectList.Clear();           //名称矩形坐标list
            _ItemPointList.Clear();      //数据项y坐标list
            _valueList.Clear();          //这个是line连接点坐标list
            g.Dispose();
        }

        /// <summary>
        /// All collections are created empty here, so the adders can be called right after
        /// construction.
        /// </summary>
        public VLineChartRange() : base(420, 360)
        {
            _rectList = new List<RectangleF>();
            _ItemPointList = new List<float>();
            _valueList = new List<PointF>();

            _Values = new List<ChartData>();
            _RangList = new List<ColorRange>();
        }
    }
}
