using System;
using System.Collections.Generic;
using System.Linq;

namespace DeviceDataModel
{
    /// <summary>
    /// A snapshot of polled parameter values taken at one moment, filtered down to what should be
    /// logged or charted.
    /// </summary>
    public class DataCaptureItem : ICloneable
    {
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Data to be logged
        /// </summary>
        public ICollection<DataCaptureParameter> Params { get; private set; }

        /// <summary>
        /// DataCaptureItem constructor
        /// </summary>
        /// <param name="collection"></param>
        public DataCaptureItem(IEnumerable<DataCaptureParameter> collection)
        {
            // The input sequence is copied, so later changes to the caller's collection do not
            // alter Params.
            Params = new List<DataCaptureParameter>(collection);
            TimeStamp = DateTime.Now;
        }

        /// <summary>
        /// Overloaded constructor that populates the timestamp as well
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="timeStamp"></param>
        public DataCaptureItem(IEnumerable<DataCaptureParameter> collection, DateTime timeStamp)
        {
            Params = new List<DataCaptureParameter>(collection);
            TimeStamp = timeStamp;
        }

        /// <summary>
        /// Set the parameters captured by this object to be the ones speified by
        /// the field 'Params'. Also, remove the parameters that need not be logged
        /// by the logic specified within
        /// </summary>
        /// <param name="inputParams"></param>
        public ICollection<DataCaptureParameter> FilterAndUpdateParams(ICollection<IDataCaptureSelectedParameter> inputParams, DateTime startTime)
        {
            // Returns null when the selection is null or filtering throws, an empty list when the
            // selection is empty, else the kept subset.
            IList<DataCaptureParameter> result = new List<DataCaptureParameter>();

            if (inputParams == null)
                return null;

            try
            {
                // An empty selection means nothing is to be logged, so the held values are dropped
                // too.
                if (inputParams.Count == 0)
                {
                    Params.Clear();
                    return result;
                }
                // Rounded to whole seconds. Example: 10.6 s after start rounds to 11, so a 5 s
                // interval skips this item while an 11 s interval keeps it.
                int secondsElapsed = (int)Math.Round(TimeStamp.Subtract(startTime).TotalSeconds);
                

                // Select the ones suitable for logging, i.e. that satisfy the requirement
                // that the timestamp seconds ELAPSED multiple of the poll interval
                var validParams = inputParams.Where(x => x.Log && (Math.Abs(secondsElapsed % (int)(Math.Round(x.Interval.TotalSeconds))) == 0)).ToList();
                
                result = GetSelectedParameterValues(validParams, result);

                // Params is replaced by the filtered subset, so a second call can only narrow it
                // further.
                Params = result;
            }
            catch
            {
                result = null;
            }
                           
            return result;
        }

        /// <summary>
        /// Same as FilterAndUpdateParams, but selects on the Chart flag instead of Log.
        /// </summary>
        public ICollection<DataCaptureParameter> FilterAndUpdateChartableParams(ICollection<IDataCaptureSelectedParameter> parameters, DateTime startTime)
        {
            IList<DataCaptureParameter> result = new List<DataCaptureParameter>();

            if (parameters == null)
                return null;

            try
            {
                if (parameters.Count == 0)
                {
                    Params.Clear();
                    return result;
                }

                int secondsElapsed = (int)Math.Round(TimeStamp.Subtract(startTime).TotalSeconds);
                // Select the ones suitable for logging, i.e. that satisfy the requirement
                // that the seconds elapsed are a multiple of the poll interval
                var validParams = parameters.Where(x => x.Chart && (Math.Abs(secondsElapsed % (int)(Math.Round(x.Interval.TotalSeconds))) == 0)).ToList();

                result = GetSelectedParameterValues(validParams, result);
                Params = result;
            }
            catch
            {
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Keeps captured values whose name appears in some selected parameter's Parameter text.
        /// When more are selected than were captured, nothing is kept.
        /// </summary>
        private IList<DataCaptureParameter> GetSelectedParameterValues(IEnumerable<IDataCaptureSelectedParameter> validParams, IList<DataCaptureParameter> filteredParams)
        {
            // The number of valid parameters could be more than the set of polled data
            if (Params.Count >= validParams.Count())
            {
                foreach (DataCaptureParameter param in Params)
                {
                    // Uses a substring or element match, not equality, so one selected entry can
                    // match several names.
                    if (validParams.Any(x => x.Parameter.Contains(param.Name)))
                        filteredParams.Add(param);
                }
            }
            return filteredParams;
        }

        public object Clone()
        {
            // Copies the list but shares the parameter objects, whose Value cannot be reassigned.
            return new DataCaptureItem(new List<DataCaptureParameter>(Params), this.TimeStamp);
        }
    }

    /// <summary>
    /// A named data parameter to be captured
    /// </summary>
    public class DataCaptureParameter
    {
        /// <summary>
        /// Name of the data parameter
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Value of the parameter
        /// </summary>
        public object Value { get; }

        /// <summary>
        /// DataCAptureParameter constructor
        /// </summary>
        public DataCaptureParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }
}
