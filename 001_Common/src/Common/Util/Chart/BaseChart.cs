using System.Collections.Generic;
using System.Drawing;

namespace Common.Util.Chart
{
    /// <summary>
    /// Base of every chart: the bitmap's size, padding, title, background and fonts. A chart draws
    /// itself in CreateBitmap; GetBitmap draws it and hands out the bitmap.
    /// </summary>
    public abstract class BaseChart
    {
        protected static readonly Font _fontYH9 = new Font("Microsoft YaHei", 9);
        protected static readonly Font _fontYH10 = new Font("Microsoft YaHei", 10);
        protected static readonly Font _fontYH12 = new Font("Microsoft YaHei", 12);
        protected static readonly Font _fontArial10 = new Font("Arial", 10);

        protected Bitmap _bitmap;

        protected BaseChart(int width, int height)
        {
            Width = width;
            Height = height;
            Padding = 20;
            BackgroundColor = Color.White;
        }

        public int Width { get; set; }

        public int Height { get; set; }

        public int Padding { get; set; }

        public string Title { get; set; }

        public Color BackgroundColor { get; set; }

        /// <summary>Draws the chart into _bitmap, starting from InitBitmap.</summary>
        protected abstract void CreateBitmap();

        /// <summary>
        /// Makes a new Width x Height bitmap, cleared to BackgroundColor; the caller disposes the
        /// Graphics returned.
        /// </summary>
        protected Graphics InitBitmap()
        {
            _bitmap = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(_bitmap);
            g.Clear(BackgroundColor);
            return g;
        }

        /// <summary>
        /// Fills the rectangles, if there are any: GDI+ refuses an empty list, as a chart with no
        /// data has.
        /// </summary>
        protected static void FillRectangles(Graphics g, Brush brush, List<RectangleF> rects)
        {
            if (rects.Count > 0)
            {
                g.FillRectangles(brush, rects.ToArray());
            }
        }

        /// <summary>Draws the chart with its current data and returns the new bitmap.</summary>
        public Bitmap GetBitmap()
        {
            CreateBitmap();
            return _bitmap;
        }
    }
}
