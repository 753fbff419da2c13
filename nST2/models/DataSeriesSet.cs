using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace nST2.models
{
    /// <summary>
    /// The chart's data series, one point collection per slot. A slot's collection is created on
    /// first use and then kept, so a view bound to it sees every later point.
    /// </summary>
    public class DataSeriesSet<T>
    {
        private readonly Dictionary<int, ObservableCollection<T>> _series = new Dictionary<int, ObservableCollection<T>>();

        public ObservableCollection<T> GetDataSeries(int index)
        {
            if (!_series.TryGetValue(index, out var series))
            {
                series = new ObservableCollection<T>();
                _series[index] = series;
            }

            return series;
        }

        /// <summary>
        /// Appends the point to the slot's series; the name is that of the parameter the slot shows.
        /// </summary>
        public void AddDataPointToSeries(int index, string name, T point)
        {
            GetDataSeries(index).Add(point);
        }

        /// <summary>
        /// Empties every series in place.
        /// </summary>
        public void EraseAllDataPoints()
        {
            foreach (var series in _series.Values)
            {
                series.Clear();
            }
        }
    }
}
