/*
 * Holds the firmware picked for a pump and the candidate entries it was picked from.
 */
using FeuuData.DataObjects;
using System.Collections.Generic;

namespace PumpUpdateScanner
{
	public class FirmwareSet
	{
		public nEXTEmbeddedSoftware Firmware { get; set; }
		public IList<nEXTEmbeddedSoftware> Sets { get; set; }
	}
}
