/*
 * Holds the set of parameters selected for data capture and derives from it the subset shown on
 * charts.
 */
using DeviceDataModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CoreComponents.DomainEntities
{
    public class DataCaptureFilter : ICloneable
    {
        public ICollection<IDataCaptureSelectedParameter> ParamsToCapture { get; set; }

        /// <summary>
        /// Builds a new list on each read with only the parameters whose Chart flag is true, sorted
        /// by Title.
        /// </summary>
        public ICollection<IDataCaptureSelectedParameter> ChartableParams
        {
            get { return ParamsToCapture.Where(x => x.Chart == true).OrderBy(x => x.Title).ToList(); }
        }

        public DataCaptureFilter()
        {
            ParamsToCapture = new List<IDataCaptureSelectedParameter>();
        }

        public object Clone()
        {
            var filter = new DataCaptureFilter()
            {
                ParamsToCapture = this.ParamsToCapture
            };

            return filter;
        }
    }

}
