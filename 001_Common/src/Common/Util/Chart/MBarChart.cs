/*
 * Draws a grouped bar chart with a legend onto the bitmap that BaseChart provides. Each GroupData
 * is one x-axis slot with a name and a list of values. Each value becomes a bar coloured by the
 * level at the same position, and the levels added with AddLevel also fill the legend on the
 * right. CreateBitmap first runs InitValue, which derives the y-axis maximum, the origin and the
 * pixel scales from the data, the text sizes and the bitmap size. DrawBg then draws the axes,
 * grid, labels and legend, and DrawLines draws the bars with their values above them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Common.Util.Chart
{
    public class MBarChart : BaseChart
    {
        /// <summary>
        /// One x-axis group: a label plus bar values, given in the same order as the levels.
        /// </summary>
        public class GroupData
        {
            public class ItemData
            {
                private string _level;
                public string Level
                {
                    get
                    {
                        return _level;
                    }
                    set
                    {
                        _level = value;
                    }
                }
                private string _color;
                public string Color
                {
                    get
                    {
                        return _color;
                    }
                    set
                    {
                        _color = value;
                    }
                }
                private float _value;
                public float Value
                {
                    get
                    {
                        return _value;
                    }
                    set
                    {
                        _value = value;
                    }
                }
            }
            /// <summary>
            /// Created in the constructor, so AddValue never meets a null list.
            /// </summary>
            private List<float> _valueList;

            private string _name;
            public string Name
            {
                get
                {
                    return _name;
                }
                set
                {
                    _name = value;
                }
            }

            public void AddValue(float value)
            {
                _valueList.Add(value);
            }

            public List<float> GetValueList()
            {
                return _valueList;
            }

            public GroupData()
            {
                _valueList = new List<float>();
            }
        }
        /// <summary>
        /// One legend entry; Color is an HTML colour string read with ColorTranslator.FromHtml, and
        /// entry i also colours bar i of every group.
        /// </summary>
        public class LevelData
        {
            private string _level;
            public string Level
            {
                get
                {
                    return _level;
                }
                set
                {
                    _level = value;
                }
            }
            private string _color;
            public string Color
            {
                get
                {
                    return _color;
                }
                set
                {
                    _color = value;
                }
            }
        }

        #region 颜色和画笔设置
        /// <summary>
        /// Static pens, shared by every MBarChart.
        /// </summary>
        private static Pen AXisPen = new Pen(new SolidBrush(ColorTranslator.FromHtml("#BFBFBF")), 3f);
        private static Pen lineDashPen = new Pen(new SolidBrush(ColorTranslator.FromHtml("#EBEBEB")), 1.5f);
        #endregion

        #region 常规参数
        //左下角起点
        private PointF _pointZero;
        //文字左右的边距
        private const int paddingX = 50;
        //文字上下的边距
        private const int paddingY = 10;
        //Y轴最大值
        private float _axisMaxValue = 100;
        //X轴文字高度
        private int _xTextHeight = 20;
        //Y轴平均单位
        private float _averageUnitYvalue;
        //X轴平均单位
        private float _averageUnitXvalue;
        //Y轴向上超出最大值的百分比
        private float _yMoreThenMaxRatio = 0;
        //坐标轴比例单位
        private float _axisRadio;
        //显示宽度
        private float _axisWidth;
        //右边图例占用的宽度
        private float _yMorePartWidth = 50;

        /// <summary>
        /// Groups in x-axis order; a group's index is its slot.
        /// </summary>
        private List<GroupData> _groupDataArr;
        private List<LevelData> _levelArr;
        #endregion

        #region 对外方法
        public void AddData(GroupData data)
        {
            _groupDataArr.Add(data);
        }

        public void AddLevel(string name, string color)
        {
            LevelData l = new LevelData();
            l.Level = name;
            l.Color = color;
            _levelArr.Add(l);
        }
        #endregion

        #region 内部方法
        private void InitValue()
        {
            //获取最长的文字
            string maxText = "";
            //获取最大值
            float maxValue = 0;
            float item;
            // Every group Name and every level Level must be non-null, because their Length is
            // read here.
            foreach (GroupData data in _groupDataArr)
            {
                if (maxText.Length < data.Name.Length)
                {
                    maxText = data.Name;
                }
                List<float> valueList = data.GetValueList();
                foreach (float value in valueList)
                {
                    item = (float)value;
                    if (maxValue < item)
                    {
                        maxValue = item;
                    }                    
                }
            }
            //处理最大值
            string maxLevelText = "";
            foreach (LevelData l in _levelArr)
            {
                if (maxLevelText.Length < l.Level.Length)
                {
                    maxLevelText = l.Level;
                }
            }
            Size txtSize = TextRenderer.MeasureText(maxLevelText, _fontYH10);
            // The legend column is the widest level name plus a 10-pixel gap; the plot's x axis
            // stops before it.
            _yMorePartWidth = paddingY + txtSize.Width;
            // Rounds the largest value up to a multiple of 10, with paddingY (10) as the step: 87
            // gives 80, then 90 because 87 % 10 is 7, while 90 stays 90.
            _axisMaxValue = (int)(maxValue / 10) * paddingY;
            // If all values are 0 or there is no data, the axis still spans one step of 10, so
            // _axisRadio stays finite.
            if (maxValue % 10 > 0 || _axisMaxValue <= 0)
            {
                _axisMaxValue += paddingY;
            }
            //获取坐标原点位置
            Size txtSize1 = TextRenderer.MeasureText(maxText, _fontYH10);
            // The height of the longest group name sets the strip kept for the x labels.
            _xTextHeight = txtSize1.Height;

            // The origin sits after the label margin and above the x-label strip; with
            // bottomHeight as the plot height, the top grid line lands about Padding / 2 from the
            // top, where the y axis ends.
            _pointZero = new PointF(paddingX, Height - (int)Padding / 2 - _xTextHeight);
            _axisWidth = Width - Padding - paddingX - _yMorePartWidth;
            float bottomHeight = Height - Padding - _xTextHeight;
            //处理坐标轴比例
            _axisRadio = bottomHeight / (_axisMaxValue - _yMoreThenMaxRatio);
            // Both steps are set only when there are groups, because the slot width divides by the
            // group count.
            if (_groupDataArr.Count != 0)
            {
                // Ten equal grid steps span the plot height.
                _averageUnitYvalue = bottomHeight / paddingY;
                _averageUnitXvalue = _axisWidth / _groupDataArr.Count;
            }
        }

        private void DrawBg(Graphics g)
        {
            // The y axis runs up to Padding / 2, and the x axis stops at the legend column.
            g.DrawLine(AXisPen, _pointZero, new PointF(_pointZero.X, (int)Padding / 2));
            g.DrawLine(AXisPen, _pointZero, new PointF(Width - (int)Padding / 2 - _yMorePartWidth, _pointZero.Y));

            #region 纵坐标数字
            // Eleven labels in tenths of the axis maximum; with a maximum of 90 they read 0, 9, 18
            // and so on up to 90.
            for (int i = 0; i <= paddingY; i++)
            {
                float startX = Padding / 2;
                float startY = _pointZero.Y - i * _averageUnitYvalue;
                string itemValue = string.Format("{0}", i * (_axisMaxValue - _yMoreThenMaxRatio) / 10);

                Size txtSize = TextRenderer.MeasureText(itemValue, _fontArial10);
                g.DrawString(itemValue, _fontArial10, Brushes.Black, startX + (paddingX - txtSize.Width), startY);

                // Step 0 is the x axis itself, so grid lines start at the first step.
                if (i > 0)
                {
                    g.DrawLine(lineDashPen, _pointZero.X, startY, _pointZero.X + _axisWidth, startY);
                }
            }
            #endregion;
            #region 横坐标数字
            for (int i = 0; i < _groupDataArr.Count; i++)
            {
                float startX = _pointZero.X + i * _averageUnitXvalue;
                float startY = _pointZero.Y;

                string itemValue = _groupDataArr[i].Name;
                Size txtSize = TextRenderer.MeasureText(itemValue, _fontYH10);
                // Each group name is centred in its slot.
                g.DrawString(itemValue, _fontYH10, Brushes.Black, startX + (_averageUnitXvalue - txtSize.Width) / 2, startY);
            }

            // The height of a sample of Chinese text gives the line height used to centre the
            // legend vertically.
            Size txtSize1 = TextRenderer.MeasureText("中文", _fontYH10);
            // Sets the legend's start so the stack of entries, each one line plus 5 pixels, sits
            // around the middle of the height above the x labels, less Padding.
            float y2 = (int)((Height - _xTextHeight - (txtSize1.Height + 5) * _levelArr.Count) / 2) - Padding;
            for (int i = 0; i < _levelArr.Count; i++)
            {
                LevelData data = _levelArr[i];
                Size txtSize = TextRenderer.MeasureText(data.Level, _fontYH10);
                float startX = Width - (int)Padding / 2 - _yMorePartWidth;
                // y2 moves down before each entry, the first one included, so entries begin one
                // line step below the computed start.
                y2 = y2 + txtSize.Height + 5;

                var brush = new SolidBrush(ColorTranslator.FromHtml(data.Color));
                // The 8-pixel dot is placed 4 pixels down so it lines up with the text beside it.
                g.FillEllipse(brush, startX, y2 + 4, 8, 8);
                brush.Dispose();
                g.DrawString(data.Level, _fontYH10, Brushes.Black, startX + 9, y2);
            }
            #endregion
        }

        private void DrawLines(Graphics g)
        {
            // Each bar is one part of the slot split into level count + 1 parts, with half a part
            // left on each side. For example, a 100-pixel slot with 3 levels gives 25-pixel bars
            // covering 12.5 to 87.5 within the slot.
            float x = _averageUnitXvalue / (_levelArr.Count + 1);
            float leftPart = x / 2;

            // One brush per level, built once and disposed after all bars are drawn.
            SolidBrush[] brushArr = new SolidBrush[_levelArr.Count];
            for (int i = 0; i < _levelArr.Count; i++)
            {
                LevelData ldata = _levelArr[i];
                brushArr[i] = new SolidBrush(ColorTranslator.FromHtml(ldata.Color));
            }
            for (int i = 0; i < this._groupDataArr.Count; i++)
            {
                GroupData data = _groupDataArr[i];
                // k is the value's position in its group and picks the level brush, so a group
                // must not hold more values than there are levels.
                int k = 0;
                foreach (float value in data.GetValueList())
                {
                    float actualValue = (float)value;
                    // The bars are centred in the slot, then moved along by k bars.
                    float startX = _pointZero.X + i * _averageUnitXvalue + leftPart + k * x;
                    // Bars grow up from the x axis by value times _axisRadio.
                    float startY = _pointZero.Y - (float)actualValue * _axisRadio;
                    float width = x;
                    float height = (float)actualValue * _axisRadio;
                    g.FillRectangle(brushArr[k], startX, startY, width, height);

                    Size txtSize = TextRenderer.MeasureText(actualValue.ToString(), _fontArial10);
                    // Each value is printed centred just above its bar.
                    g.DrawString(actualValue.ToString(), _fontArial10, Brushes.Black, startX + (width - txtSize.Width) / 2, startY - txtSize.Height);

                    k++;
                }
            }
            for (int i = 0; i < _levelArr.Count; i++)
            {
                if (brushArr[i] != null)
                {
                    brushArr[i].Dispose();
                }
            }
        }
        #endregion

        public MBarChart():
            base(420, 360)
        {
            // Both lists start empty, so AddData and AddLevel can append straight away.
            _groupDataArr = new List<GroupData>();
            _levelArr = new List<LevelData>();
        }

        protected override void CreateBitmap()
        {
            Graphics g = InitBitmap();

            // InitValue must run before the drawing steps, which read the origin and scales it
            // sets; bars come after the background so they lie over the grid lines.
            InitValue();
            DrawBg(g);
            DrawLines(g);

            // The Graphics from InitBitmap is disposed here once drawing is done.
            g.Dispose();
        }
    }
}
