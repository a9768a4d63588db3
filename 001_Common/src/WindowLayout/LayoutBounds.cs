using System.Drawing;

namespace WindowLayout
{
    /// <summary>
    /// A chart grid cell: its rectangle and the values it holds, those in (Column, ColumnEnd].
    /// </summary>
    struct LayoutBounds
    {
        public RectangleF Bounds;
        public float Column;
        public float ColumnEnd;
    }
}
