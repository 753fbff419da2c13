/*
 * Selects, from catalogs passed in by the caller, the firmware sets and parameter sets that fit a
 * device's current processor board, module, bootloader, firmware and pump id. The
 * GetCompatibleFirmware overloads only choose a path: GetFilteredFirmware when the board data is
 * usable, GetInBootloaderFirmware otherwise. All matching is by substring, so a catalog entry fits
 * when the device string contains it. Nothing is stored between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalneVan;
using FeuuData.DataObjects;
using FeuuDataInterfaces;

namespace FeuuData
{
    public static class UpdateFinder
    {
        /// <summary>
        /// Find out the firmware that the system are able to update to
        /// </summary>
        public static IEnumerable<nEXTEmbeddedSoftware> GetCompatibleFirmware(string currentPca, string currentModule,
            string currentBootloader, string currentFirmware, IEnumerable<nEXTEmbeddedSoftware> sets)
        {
            // The filtered path needs both board and module to be non-empty; currentModule is used
            // only for this choice and is not passed on.
            if (!string.IsNullOrEmpty(currentPca) && !string.IsNullOrEmpty(currentModule))
            {
                return GetFilteredFirmware(currentPca, currentBootloader, currentFirmware, sets);
            }
            else
            {
                return GetInBootloaderFirmware(currentBootloader, currentFirmware, sets);
            }
        }

        /// <summary>
        /// Find out the firmware that the system are able to update to
        /// </summary>
        public static IEnumerable<nEXTEmbeddedSoftware> GetCompatibleFirmware(string currentPca, string currentBootloader,
            string currentFirmware, IEnumerable<nEXTEmbeddedSoftware> sets)
        {
            // A board string containing "??" is treated like a missing one, so "??-??" goes to the
            // bootloader path.
            if (!string.IsNullOrEmpty(currentPca)
                && !currentPca.Contains("??"))
            {
                return GetFilteredFirmware(currentPca, currentBootloader, currentFirmware, sets);
            }
            else
            {
                return GetInBootloaderFirmware(currentBootloader, currentFirmware, sets);
            }
        }

        /// <summary>
        /// Normal case scenario
        /// </summary>
        private static IEnumerable<nEXTEmbeddedSoftware> GetFilteredFirmware(string currentPca, string currentBootloader, 
            string currentFirmware, IEnumerable<nEXTEmbeddedSoftware> sets)
        {
            // Each Where clause keeps a set only if one of its groups has an entry whose
            // Drawing.Number result is contained in the current board, bootloader or firmware
            // string. A set with an empty group list in any of the three categories is therefore
            // dropped.
            List<nEXTEmbeddedSoftware> list =
                    sets.Cast<nEXTEmbeddedSoftware>()
                    .Where(nExt => nExt.CompatibleProcessorBoardList.Where(pca => pca.CompatibleProcessorBoardList.Exists(p => currentPca.Contains(Drawing.Number(p)))).Count() != 0)
                    .Where(nExt => nExt.CompatibleBootLoaderList.Where(bootloader => bootloader.CompatibleBootLoaderList.Exists(b => currentBootloader.Contains(Drawing.Number(b)))).Count() != 0)
                    .Where(nExt => nExt.CompatibleDriveFirmwareList.Where(firmware => firmware.CompatibleDriveFirmwareList.Exists(f => currentFirmware.Contains(Drawing.Number(f)))).Count() != 0)
                    .ToList();

            // Current releases win when any exist. If A (current) and B (not current) both match,
            // only A is returned; if only B matches, B is returned; if nothing matches, the result
            // is an empty array.
            if (list.Any(s => s.CurrentReleaseVersion)) // there exists one with a current version
            {
                return list.Where(s => s.CurrentReleaseVersion).ToArray();
            }
            else
            {
                return list.ToArray(); // just give what we can find
            }
        }

        /// <summary>
        /// Most likely to see this case, because where the bootloader firmware is installed, there's no processor board data and the module is empty.
        /// This gives us all the firmware since there's no filter path here.
        /// </summary>
        private static IEnumerable<nEXTEmbeddedSoftware> GetInBootloaderFirmware(string currentBootloader, 
            string currentFirmware, IEnumerable<nEXTEmbeddedSoftware> set)
        {
            // Uses ordinal string equality. When the two strings are equal, every current-release
            // set is returned with no compatibility filter; otherwise the result is empty.
            if (currentBootloader == currentFirmware)
            {
                return set.Cast<nEXTEmbeddedSoftware>().Where(nExt => nExt.CurrentReleaseVersion).ToArray();
            }

            return new nEXTEmbeddedSoftware[] { };
        }

        /// <summary>
        /// Find the correct firmware by pump id string
        /// </summary>
        public static nEXTEmbeddedSoftware FindFirmware(string pump, List<nEXTEmbeddedSoftware> set)
        {
            if (string.IsNullOrEmpty(pump))
            {
                return null; //don't bother route
            }

            // Scans the sets in list order and returns the first one with a fitting pump entry, so
            // pump "PX-1200-B" fits the entry "1200". Sets with null or empty pump lists are
            // skipped.
            foreach (var firmware in set)
            {
                List<CompatiblePumpModel> pumps = firmware.CompatiblePumpModelList;
                if (pumps != null && pumps.Count > 0)
                {
                    foreach (var pumpNumberSet in pumps)
                    {
                        // Find returns the first entry that the pump string contains, or null when
                        // no entry is contained.
                        var found = pumpNumberSet.CompatiblePumpModelList.Find(pump.Contains);
                        if (!string.IsNullOrEmpty(found))
                        {
                            return firmware;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Return the matching parameter sets for the current equipment, it will work with and without module
        /// </summary>
        public static IEnumerable<nEXTParameterInformation> FindParameterSets(string currentModule,
            string currentFirmware, string bootLoader, string currentProcessorBoard, IEnumerable<nEXTParameterInformation> allSets)
        {
            List<nEXTParameterInformation> intermediate = new List<nEXTParameterInformation>();

            // When the firmware and bootloader strings are equal, every parameter set is returned
            // and the firmware, board and module filters are all skipped.
            if (currentFirmware == bootLoader) // firmware is in bootloader
            {
                return allSets.Cast<nEXTParameterInformation>().Select(nExt => nExt).ToArray();
            }
            else
            {
                // get matching firmware, processorboard
                foreach (var ps in allSets)
                {
                    bool match = false;
                    bool gotcha = false;

                    foreach (var firmwareset in ps.CompatibleDriveFirmwareList)
                    {
                        // Quotes are removed and the entry is trimmed before the substring test.
                        // The match flag is overwritten for each group, and the break keeps the
                        // first true result.
                        match = firmwareset.CompatibleDriveFirmwareList.Exists(f => currentFirmware.Contains(f.Replace("\"", "").Trim()));

                        if (match)
                        { break; }
                    }

                    // A set with exactly one board group and an empty list needs no board. A set
                    // with groups, when the current board is non-empty, needs a contained board
                    // entry. A set with no groups matches on firmware alone, as does any set when
                    // the current board is empty.
                    if (match)
                    {
                        //dealing with default parameter sets, without the need for a processor board to verify a match
                        if (ps.CompatibleProcessorBoardList.Count == 1 && ps.CompatibleProcessorBoardList.First().CompatibleProcessorBoardList.Count == 0)
                        {
                            gotcha = true;
                        }
                        else if (ps.CompatibleProcessorBoardList.Any() && !string.IsNullOrEmpty(currentProcessorBoard))
                        {
                            foreach (var processorBoards in ps.CompatibleProcessorBoardList)
                            {
                                if (processorBoards.CompatibleProcessorBoardList.Exists(f => currentProcessorBoard.Contains(f.Replace("\"", "").Trim())))
                                {
                                    gotcha = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            gotcha = true;
                        }
                    }

                    if (gotcha)
                    {
                        intermediate.Add(ps);
                    }
                }

                List<nEXTParameterInformation> listCurrentModule = new List<nEXTParameterInformation>();

                //filter the compatible module
                if (!string.IsNullOrEmpty(currentModule))
                {
                    // An item is added once for each of its module groups that has an entry, with
                    // quotes removed and trimmed, contained in currentModule.
                    foreach (var item in intermediate)
                    {
                        foreach (var modules in item.CompatibleDriveModuleList)
                        {
                            if (modules.CompatibleDriveModulesList.Exists(f => currentModule.Contains(f.Replace("\"", "").Trim())))
                            {
                                listCurrentModule.Add(item);
                            }
                        }
                    }
                }

                // With no module, the firmware-and-board result is returned. Otherwise only the
                // module-filtered list is returned, which can be empty even when intermediate is
                // not.
                return string.IsNullOrEmpty(currentModule) ? intermediate.ToArray() : listCurrentModule.ToArray();
            }
        }
    }
}
