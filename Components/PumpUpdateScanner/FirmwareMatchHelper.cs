/*
 * Picks the firmware that matches a pump's application drawing number from a list of embedded
 * software entries, after FirmwareSelectionStrategy has first narrowed the list.
 */
using FeuuData.DataObjects;
using ZalneVan;
using System.Collections.Generic;
using System.Linq;

namespace PumpUpdateScanner
{
	public class FirmwareMatchHelper
	{
		public static FirmwareSet MatchFirmware(List<nEXTEmbeddedSoftware> set, IPumpIdentity identity)
		{
			if (set != null)
			{
				var selector = new FirmwareSelectionStrategy(set, Drawing.Number(identity.Application));
				var filtered = selector.SelectFirmware(true);

				if (filtered.Any())
				{
					// Only filtered entries with the same drawing number as the pump's application
					// qualify, and the highest issue among them wins; Firmware can be null while
					// Sets is not empty.
					var current = filtered.Cast<nEXTEmbeddedSoftware>().Where(sw => Drawing.Number(sw.FirmwareNumber) == Drawing.Number(identity.Application)).OrderByDescending(sw => Drawing.Issue(sw.FirmwareNumber)).FirstOrDefault();

					return new FirmwareSet
					{
						Firmware = current,
						Sets = filtered
					};
				}
			}

			return new FirmwareSet
			{
				Firmware = null,
				Sets = new List<nEXTEmbeddedSoftware>()
			};
		}

		public static nEXTEmbeddedSoftware GetHighestIssue(IEnumerable<nEXTEmbeddedSoftware> set)
		{
			return set.Cast<nEXTEmbeddedSoftware>().OrderByDescending(sw => Drawing.Issue(sw.FirmwareNumber)).FirstOrDefault();
		}
	}
}
