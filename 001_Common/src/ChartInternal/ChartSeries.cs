/*
 * Holds the points of one line series; the list is stored and returned as given and starts out
 * null.
 */
using System.Collections.Generic;

namespace ChartInternal
{
    class ChartSeries
    {
        private List<Common.Util.Chart.ChartData> _points;

        public void SetPoints(List<Common.Util.Chart.ChartData> value)
        {
            _points = value;
        }

        public List<Common.Util.Chart.ChartData> GetPoints()
        {
            return _points;
        }
    }
}
