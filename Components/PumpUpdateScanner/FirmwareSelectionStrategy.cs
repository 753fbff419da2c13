/*
 * Narrows a firmware list to release versions, then to the highest issue of each drawing number,
 * and can optionally keep only current releases.
 */
using System.Linq;
using System.Collections.Generic;
using FeuuData.DataObjects;
using ZalneVan;

namespace PumpUpdateScanner
{
	public class FirmwareSelectionStrategy
	{
		public FirmwareSelectionStrategy(IList<nEXTEmbeddedSoftware> firmwareSets, string filterNumber)
		{
			this.firmwareSets = firmwareSets;
			this.filterNumber = filterNumber;
		}

		public IList<nEXTEmbeddedSoftware> SelectFirmware(bool currentOnly = false)
		{
			var firmwareAllowed = SelectLatestIssueInGroups(
				SelectCompatible(
					SelectReleaseVersions(firmwareSets), filterNumber)).ToList();
			if (currentOnly)
			{
				var current = firmwareAllowed.Where(f => f.CurrentReleaseVersion).ToList();

				// When no entry is marked current, the whole per-number list is returned instead
				// of an empty one.
				if (current.Count > 0)
					return current;
			}

			return firmwareAllowed.ToList();
		}

		readonly IList<nEXTEmbeddedSoftware> firmwareSets;
		readonly string filterNumber;

		private IEnumerable<nEXTEmbeddedSoftware> SelectReleaseVersions(IEnumerable<nEXTEmbeddedSoftware> firmwares)
		{
			return firmwares.Where(f => f.ReleaseVersion);
		}

		IEnumerable<nEXTEmbeddedSoftware> SelectCompatible(IEnumerable<nEXTEmbeddedSoftware> firmwares, string numberId)
		{
			return firmwares;
		}

		IEnumerable<nEXTEmbeddedSoftware> SelectLatestIssueInGroups(IEnumerable<nEXTEmbeddedSoftware> firmwares)
		{
			// Sorting by issue in descending order before grouping keeps that order inside each
			// group, so First is the top issue: entries A issue 1 and A issue 3 reduce to A issue
			// 3.
			return firmwares.ToList().OrderByDescending(f => Drawing.Number(f.FirmwareNumber)).ThenByDescending(f => Drawing.Issue(f.FirmwareNumber)).GroupBy(o => Drawing.Number(o.FirmwareNumber)).Select(o => o.First());
		}
	}
}
