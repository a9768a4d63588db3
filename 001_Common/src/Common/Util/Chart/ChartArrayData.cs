namespace Common.Util.Chart
{
    /// <summary>
    /// One row of a stacked chart: a name and its values; a null Value is skipped.
    /// </summary>
    public class ChartArrayData
    {
        public string Name { get; set; }

        public float[] Value { get; set; }

        public ChartArrayData(string name, float[] value)
        {
            Name = name;
            Value = value;
        }
    }
}
