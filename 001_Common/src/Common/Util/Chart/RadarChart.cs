/*
 * Draws a radar-style chart onto the base class bitmap. Each item gets an equal pie sector whose
 * radius grows with its value, split into up to five colored bands. The chart also has white spoke
 * lines, item names outside the sectors, a black polygon through the values and a blue title strip
 * at the bottom. Callers add items through the AddData overloads and optional reference values
 * through AddRefData. CreateBitmap then runs ChartInit, CalcData and DrawCanvas in that order,
 * because DrawCanvas reads the palette and the layout fields (_max, _scale, _height, _ptCenter,
 * _angle) that the earlier steps fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace Common.Util.Chart
{
    /// <summary>
    /// 雷达图
    /// </summary>
    public class RadarChart : BaseChart
    {
        /// <summary>
        /// 常量-底部高度
        /// </summary>
        private const int BOTTOM_HEIGHT = 30;
        /// <summary>
        /// 常量-坐标轴份数
        /// </summary>
        private const int AXIS_SEPARATORS = 5;
        /// <summary>
        /// Background color that CreateBitmap assigns to BackgroundColor before calling InitBitmap.
        /// </summary>
        private static Color BACK_COLOR = ColorTranslator.FromHtml("#ecf7fd");
        /// <summary>
        /// 底部背景色
        /// </summary>
        private static SolidBrush _brushBlue = new SolidBrush(ColorTranslator.FromHtml("#00A0E9"));
        /// <summary>
        /// 文字的颜色
        /// </summary>
        private static Brush _brushWhite = Brushes.White;
        /// <summary>
        /// 带框的白色画笔
        /// </summary>
        private static Pen _penWhite = new Pen(Brushes.White, 3f);
        /// <summary>
        /// 黑色画笔
        /// </summary>
        private static Pen _penBlack = new Pen(Brushes.Black, 1.55f);
        /// <summary>
        /// 颜色组，基数固定为5份
        /// </summary>
        private static List<List<Color>> _colorList = null;
        /// <summary>
        /// 坐标轴线长度
        /// </summary>
        private int _width;
        /// <summary>
        /// 数据区半径
        /// </summary>
        private int _height;
        /// <summary>
        /// 项目名称所在半径
        /// </summary>
        private int _maxRadius;
        /// <summary>
        /// 项目扇形分区夹角
        /// </summary>
        private float _angle;
        /// <summary>
        /// 中心点Point
        /// </summary>
        private PointF _ptCenter;
        /// <summary>
        /// 刻度临时变量
        /// </summary>
        private float _scale;
        /// <summary>
        /// 每单元分数临时变量
        /// </summary>
        private float _scorePerUnit;
        /// <summary>
        /// 值跨度
        /// </summary>
        private float _max;
        /// <summary>
        /// 图表数据
        /// </summary>
        private List<ChartData> _data = new List<ChartData>();
        /// <summary>
        /// 标准值数据
        /// </summary>
        private List<ChartData> _refData = new List<ChartData>();
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="name">项目</param>
        /// <param name="value">当前值</param>
        public void AddData(string name, float value)
        {
            // Items keep insertion order, which is the clockwise order of the sectors starting at
            // the top.
            ChartData data = new ChartData(name, value);
            _data.Add(data);
        }
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="name">项目</param>
        /// <param name="value">当前值</param>
        public void AddRefData(float value)
        {
            // Reference values carry an empty name and are never drawn; CalcData uses only their
            // largest value as a floor for _max, so a reference above every item shrinks all
            // sectors and the polygon.
            ChartData data = new ChartData("", value);
            _refData.Add(data);
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="data"></param>
        public void AddData(ChartData data)
        {
            _data.Add(data);
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="data"></param>
        public void AddData(ChartData[] data)
        {
            // AddRange throws ArgumentNullException for a null array; the items are appended after
            // any added before.
            _data.AddRange(data);
        }

        /// <summary>
        /// 计算显示定位
        /// </summary>
        private void CalcData()
        {

            //取得最大值
            if (_data.Count == 0)
            {
                // With no items the layout fields keep whatever values they had, and DrawCanvas
                // then draws no sectors, only the scale label and the title.
                return;
            }
            // _max is the largest item value, raised to the largest reference value if that is
            // bigger; items 3 and 8 with a reference of 10 give 10.
            this._max = _data.Select(c => c.Value).Max();
            float ff = 0;
            if (_refData != null && _refData.Count > 0)
            {
                ff = _refData.Select(c => c.Value).Max();
            }
            // With no reference data ff stays 0; a largest value of 0 or less scales as 1, so
            // _scale and the factors stay finite.
            this._max = Math.Max(this._max, ff);
            if (this._max <= 0)
            {
                this._max = 1;
            }
            //取得项目名称的最大值
            string max = _data.Select(c => c.Name).Max();
            //计算带xy坐标的图片的宽高 通过内切圆计算的方式
            //计算坐标系的最大半径
            _width = _maxRadius = Math.Max(this.Height, Width);
            _height = Math.Min(this.Height, Width);
            // Data radius is 70% of the shorter side, less the title strip and padding, halved.
            // With Width 420, Height 360 and a Padding of 10 this gives (360 * 0.7 - 30 - 10) / 2
            // = 106.
            _height = (int)((_height * 0.7f - BOTTOM_HEIGHT - Padding) / 2);
            // Label radius is the largest circle that fits above the title strip, less padding;
            // with the same numbers this is min((360 - 10 - 30) / 2 - 10, (420 - 20) / 2 - 10) =
            // min(150, 190) = 150.
            _maxRadius = Math.Min((this.Height - Padding - BOTTOM_HEIGHT) / 2 - Padding, (this.Width - Padding - Padding) / 2 - Padding);
            // Converts a value to pixels.
            _scale = _height / _max;
            // This is integer division, so a _height of 106 gives 21 pixels per band; five bands
            // then span 105 pixels and can fall short of _height by up to 4 pixels.
            _scorePerUnit = _height / AXIS_SEPARATORS;
            // Center of the area above the title strip, using integer division; with the numbers
            // above it is (205, 160).
            _ptCenter = new PointF((Width - Padding) / 2, (Height - Padding - BOTTOM_HEIGHT) / 2);
            // Every item gets the same sector angle, so 6 items give 60 degrees.
            _angle = 360f / _data.Count;
        }

        /// <summary>
        /// 以中心点为基础，按半径和总数 为总数等份
        /// </summary>
        /// <param name="ptCenter"></param>
        /// <param name="radius"></param>
        /// <param name="totalPoint"></param>
        /// <returns></returns>
        PointF[] CalcPointList(PointF ptCenter, double radius, int totalPoint, int startAngle = 0)            
        {
            // Builds totalPoint dummy items valued _max, so every factor in GetPonitList is 1 and
            // each point lies exactly on the circle of the given radius.
            List<ChartData> lstData = new List<ChartData>();
            for (int i = 0; i < totalPoint; i++)
            {
                ChartData cd = new ChartData();
                cd.Value = this._max;
                lstData.Add(cd);
            }
            return this.GetPonitList(ptCenter, radius, lstData, startAngle);
        }


        /// <summary>
        /// 以中心点为基础，按半径和总数 为总数等份
        /// </summary>
        /// <param name="ptCenter"></param>
        /// <param name="radius"></param>
        /// <param name="totalPoint"></param>
        /// <returns></returns>
        PointF[] GetPonitList(PointF ptCenter, double radius, List<ChartData> lstData, int startAngle)
        {
            List<PointF> lstPoint = new List<PointF>();
            for (int i = 0; i < lstData.Count; i++)
            {
                // Point i sits i/n of a full turn past startAngle, with degrees converted to
                // radians; 4 items with a startAngle of -90 give -90, 0, 90 and 180 degrees.
                double angle = i * 2 * Math.PI / lstData.Count + startAngle * Math.PI / 180;
                // Distance from the center scales with value/_max, so the item equal to _max
                // reaches the full radius and half of _max lands halfway; whenever there are
                // items, CalcData has made _max greater than 0.
                float fFactor = lstData[i].Value / this._max;
                // Points run clockwise from startAngle, the way FillPie sweeps the sectors.
                PointF pt = new PointF((float)(ptCenter.X + fFactor * Math.Cos(angle) * radius),
                        (float)(ptCenter.Y - -fFactor * Math.Sin(angle) * radius));
                lstPoint.Add(pt);
            }
            return lstPoint.ToArray();
        }

        /// <summary>
        /// 生成画布
        /// </summary>
        /// <param name="g"></param>
        private void DrawCanvas(Graphics g)
        {
            //以圆心坐标为中心计算各点的坐标
            float startAngle = 0;
            // Spoke end points lie on the sector borders, starting straight up at -90 degrees.
            PointF[] pts = this.CalcPointList(_ptCenter, _width, _data.Count, -90);
            // Label points sit on the _maxRadius circle at the middle of each sector; the int cast
            // drops the fraction, so 7 items start at -64 rather than -64.29 degrees.
            PointF[] ptsText = this.CalcPointList(_ptCenter, _maxRadius, _data.Count, (int)(-90 + _angle / 2));

            startAngle = -90;
            for (int i = 0; i < _data.Count; i++)
            {

                // The sector reaches the item's value.
                float radius = _scale * _data[i].Value;
                // A negative value is clamped to 0 and then drawn as the minimum-size pie.
                if (radius < 0)
                {
                    radius = 0;
                }


                int number = 5;
                Brush pieBrush = null;
                // Draws five nested pies from band 5 down to band 1, each capped at number *
                // _scorePerUnit and painted over the one before. With _scorePerUnit 21 and a
                // radius of 50, bands 5, 4 and 3 draw at 50, band 2 at 42 and band 1 at 21.
                // Palette entries 0, 1 and 2 therefore show over 0-21, 21-42 and 42-50 pixels.
                for (number = 5; number > 0; number--)
                {
                    // Item i uses palette i % 7 from the seven that ChartInit builds, so an eighth
                    // item repeats the first item's colors; entry number-1 colors band number.
                    pieBrush = new SolidBrush(_colorList[i % _colorList.Count][number - 1]);
                    if (radius > _scorePerUnit * number)
                    {
                        radius = _scorePerUnit * number;
                    }
                    if (radius == 0)
                    {
                        // A zero radius is replaced with 0.1, so FillPie never gets a zero-sized
                        // rectangle.
                        radius = 0.1f;
                    }
                    g.FillPie(pieBrush, _ptCenter.X - radius, _ptCenter.Y - radius, radius * 2, radius * 2, startAngle, _angle);
                    pieBrush.Dispose();
                }
                // Each sector starts where the previous one ended, matching the order of spokes
                // and labels.
                startAngle += _angle;
            }
            // Spokes are drawn after all sectors, so the 3-pixel white lines separate them.
            foreach (PointF pt in pts)
            {
                g.DrawLine(_penWhite, _ptCenter, pt);
            }


            for (int i = 0; i < _data.Count; i++)
            {
                string name = _data[i].Name;
                PointF pt = ptsText[i];
                Size szTmp = TextRenderer.MeasureText(name, _fontYH12);
                // Each name is centered on its label point using its measured size.
                g.DrawString(name, _fontYH12, Brushes.Black, pt.X - szTmp.Width / 2, pt.Y - szTmp.Height / 2);
            }

            // The value polygon sits on the _height circle at sector middles and uses the same
            // value/_max scale as the sectors. Each vertex therefore lands on its sector's outer
            // edge unless the band cap cut that sector shorter.
            PointF[] ptsDraw = this.GetPonitList(_ptCenter, _height, _data, (int)(-90 + _angle / 2));
            // DrawPolygon gets at least two points; with a single item only its marker square is
            // drawn.
            if (ptsDraw != null && ptsDraw.Length > 1)
            {
                g.DrawPolygon(_penBlack, ptsDraw);
            }

            foreach (PointF pt in ptsDraw)
            {
                // A 6 by 6 marker is centered on each vertex.
                g.FillRectangle(Brushes.Black, pt.X - 3, pt.Y - 3, 6, 6);
            }

            // The scale maximum is printed at the top of the data circle, centered vertically on
            // that edge; its x is the center's x, so the text starts there rather than centering
            // on it.
            string str = this._max.ToString();
            Size sz = TextRenderer.MeasureText(str, _fontYH10);
            g.DrawString(str, _fontYH10, Brushes.Black, (Width - Padding) / 2, (Height - Padding - BOTTOM_HEIGHT) / 2 - _height - sz.Height / 2);

            #region 绘制底部标题
            // The title strip fills the bottom BOTTOM_HEIGHT pixels across the whole width, and
            // the title is centered in it.
            g.FillRectangle(_brushBlue, 0, Height - BOTTOM_HEIGHT, Width, BOTTOM_HEIGHT);
            Size sizeStr = TextRenderer.MeasureText(this.Title, _fontYH10);
            g.DrawString(this.Title, _fontYH10, _brushWhite, (Width - sizeStr.Width) / 2, (Height - (BOTTOM_HEIGHT + sizeStr.Height) / 2));
            #endregion
        }

        /// <summary>
        /// 显示图表
        /// </summary>
        protected override void CreateBitmap()
        {
            BackgroundColor = BACK_COLOR;
            Graphics g = InitBitmap();
            ChartInit();
            // CalcData must run before DrawCanvas, which reads every layout field it sets, and
            // ChartInit must come first because DrawCanvas indexes _colorList.
            CalcData();
            DrawCanvas(g);
            g.Dispose();
        }

        /// <summary>
        /// 初始化色值列表
        /// </summary>
        private static void ChartInit()
        {
            // The palette table is static and built only once, on the first CreateBitmap of any
            // RadarChart; later calls return here.
            if (RadarChart._colorList != null)
            {
                return;
            }
            //初始化 颜色表
            RadarChart._colorList = new List<List<Color>>();
            // Seven palettes of five colors each are added; DrawCanvas reads entry number-1 for
            // band number, so the first entry colors the innermost band.
            List<Color> lstColor = null;

            //蓝色
            lstColor = new List<Color>();
            lstColor.Add(ColorTranslator.FromHtml("#0078AF"));
            lstColor.Add(ColorTranslator.FromHtml("#00A0E9"));
            lstColor.Add(ColorTranslator.FromHtml("#33B3ED"));
            lstColor.Add(ColorTranslator.FromHtml("#99D9F6"));
            lstColor.Add(ColorTranslator.FromHtml("#CCECFB"));
            RadarChart._colorList.Add(lstColor);

            //红色
            lstColor = new List<Color>();
            lstColor.Add(ColorTranslator.FromHtml("#AE2A1E"));
            lstColor.Add(ColorTranslator.FromHtml("#E83828"));
            lstColor.Add(ColorTranslator.FromHtml("#ED6053"));
            lstColor.Add(ColorTranslator.FromHtml("#F6AFA9"));
            lstColor.Add(ColorTranslator.FromHtml("#FAD7D4"));
            RadarChart._colorList.Add(lstColor);

            //绿色
            lstColor = new List<Color>();
            lstColor.Add(ColorTranslator.FromHtml("#6D8140"));
            lstColor.Add(ColorTranslator.FromHtml("#8FC31F"));
            lstColor.Add(ColorTranslator.FromHtml("#A5CF4C"));
            lstColor.Add(ColorTranslator.FromHtml("#C1CF4C"));
            lstColor.Add(ColorTranslator.FromHtml("#E9F3D2"));
            RadarChart._colorList.Add(lstColor);

            //深粉色
            lstColor = new List<Color>();
            lstColor.Add(ColorTranslator.FromHtml("#C30D59"));
            lstColor.Add(ColorTranslator.FromHtml("#CF3D7A"));
            lstColor.Add(ColorTranslator.FromHtml("#D96495"));
            lstColor.Add(ColorTranslator.FromHtml("#F1C5D7"));
            lstColor.Add(ColorTranslator.FromHtml("#F5D8E5"));
            RadarChart._colorList.Add(lstColor);

            //橘黄色
            lstColor = new List<Color>();
            lstColor.Add(ColorTranslator.FromHtml("#B0400F"));
            lstColor.Add(ColorTranslator.FromHtml("#EA5514"));
            lstColor.Add(ColorTranslator.FromHtml("#EE7743"));
            lstColor.Add(ColorTranslator.FromHtml("#F7BBA1"));
            lstColor.Add(ColorTranslator.FromHtml("#FBDDD0"));
            RadarChart._colorList.Add(lstColor);

            //橄榄绿
            lstColor = new List<Color>();
            lstColor.Add(ColorTranslator.FromHtml("#717617"));
            lstColor.Add(ColorTranslator.FromHtml("#969D1F"));
            lstColor.Add(ColorTranslator.FromHtml("#ABB14C"));
            lstColor.Add(ColorTranslator.FromHtml("#D5D8A5"));
            lstColor.Add(ColorTranslator.FromHtml("#EAEBD2"));
            RadarChart._colorList.Add(lstColor);

            //黄色
            lstColor = new List<Color>();
            lstColor.Add(ColorTranslator.FromHtml("#AD8C23"));
            lstColor.Add(ColorTranslator.FromHtml("#E7BB2E"));
            lstColor.Add(ColorTranslator.FromHtml("#F0D682"));
            lstColor.Add(ColorTranslator.FromHtml("#F5E4AB"));
            lstColor.Add(ColorTranslator.FromHtml("#FAF1D5"));
            RadarChart._colorList.Add(lstColor);
        }

        /// <summary>
        /// 初始化图表区
        /// </summary>
        public RadarChart()
            : base(420, 360)
        {
            // Both lists start empty for each new chart.
            _data = new List<ChartData>();
            _refData = new List<ChartData>();
        }
    }

}
