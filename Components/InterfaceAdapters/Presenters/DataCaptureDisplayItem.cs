#region Using

using System;
using System.Collections.Generic;
using System.Windows;
using DeviceDataModel;

#endregion

namespace InterfaceAdapters.Presenters
{
	/// <summary>
	/// A single captured sample: one timestamp with the parameters read at that time.
	/// </summary>
	public class DataCaptureDisplayItem
	{
		//Have to do this so can bind using DisplayMemberPath property of data grid
		public DateTime TimeStamp { get; set; }
		public ICollection<DataCaptureParameter> Parameters { set; get; }

		public DataCaptureDisplayItem (IEnumerable<DataCaptureParameter> parameters, DateTime timeStamp)
		{
			// The parameters are copied into a new list, so later changes to the caller's sequence
			// do not reach this item. A null argument makes the list constructor throw.
			Parameters = new List<DataCaptureParameter>(parameters);
			TimeStamp = timeStamp;
		}

	}
}
