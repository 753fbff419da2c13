/*
 * Declares firmware search and programming for a pump at a byte device address, reporting
 * progress, errors, start and completion through events. The firmware to program can be given as a
 * stored file id or as a release record.
 */
using System;
using System.Collections.Generic;
using FeuuDataInterfaces;
using PumpUpdaterInterfaces;

namespace PumpUpdateManagersInterfaces
{
    /// <summary>
    /// Finds stored firmware for the identified pump and programs it.
    /// </summary>
    public interface IFirmwareUpdateController
    {
        event UpdateProgress OnUpdateProgress;
        event UpdateError OnUpdateError;
        event UpdateBegin OnUpdateBegin;
        event UpdateComplete OnUpdateComplete;

        ICollection<InEXTEmbeddedSoftware> FindFirmware();
        ICollection<InEXTEmbeddedSoftware> FindFirmwareForInBootLoader(bool allowMultipleSets = true);
        void UpdateFirmware(byte deviceAddress, Guid fileDataID, bool updateClientInterfaceSoftware = false);
        void UpdateFirmware(byte deviceAddress, InEXTEmbeddedSoftware firmware, bool updateClientInterfaceSoftware = false);
    }
}
