/*
 * Holds one named value, which PieChart uses to size, scale and label a slice.
 */
namespace Common.Util.Chart
{
    public class ChartData
    {
        private string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private float value;

        public float Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Leaves Name null, which PieChart's name-length scan would fail on.
        /// </summary>
        public ChartData()
        {
        }

        public ChartData(string name, float value)
        {
            this.Name = name;
            this.Value = value;
        }
    }
}
