/*
 * Passes each firmware record operation to the ITalneRa repository. Any exception becomes a
 * default result: an empty list, a blank object, false, or Guid.Empty. Only the timestamped insert
 * lets repository exceptions reach the caller. The repository is taken as given, and a null one
 * surfaces as a caught exception in every method except the insert.
 */
using System;
using System.Collections.Generic;
using FeuuData.API;
using FeuuData.DataObjects;
using FeuuDataInterfaces;

namespace FeuuData
{
    public class nEXTEmbeddedSoftwareBL : InEXTEmbeddedSoftwareBL
    {
        private ITalneRa dataRepo;

        public nEXTEmbeddedSoftwareBL(ITalneRa talneRa)
        {
            this.dataRepo = talneRa;
        }

        /// <summary>
        /// A null list from the repository is passed through unchanged; only an exception is
        /// replaced by a new empty list.
        /// </summary>
        public List<nEXTEmbeddedSoftware> GetnEXTEmbeddedSoftwareList()
        {
            List<nEXTEmbeddedSoftware> nEXTEmbeddedSoftwareList = new List<nEXTEmbeddedSoftware>();
            try
            {
                nEXTEmbeddedSoftwareList = dataRepo.GetnEXTEmbeddedSoftwareList();
            }
            catch (Exception)
            {
                return new List<nEXTEmbeddedSoftware>();
            }
            return nEXTEmbeddedSoftwareList;
        }

        /// <summary>
        /// On an exception, the empty list created before the call is returned.
        /// </summary>
        public List<nEXTEmbeddedSoftware> GetnEXTEmbeddedSoftwareListByDNumberID(Guid DNumberID)
        {
            List<nEXTEmbeddedSoftware> nEXTEmbeddedSoftwareList = new List<nEXTEmbeddedSoftware>();
            try
            {
                nEXTEmbeddedSoftwareList = dataRepo.GetnEXTEmbeddedSoftwareByDNumberID(DNumberID);
            }
            catch (Exception)
            {
            }
            return nEXTEmbeddedSoftwareList;
        }

        /// <summary>
        /// On an exception, a blank newly constructed object is returned, so callers cannot detect
        /// a failure by testing for null.
        /// </summary>
        public nEXTEmbeddedSoftware GetnEXTEmbeddedSoftwareByID(Guid ID)
        {
            nEXTEmbeddedSoftware nEXTEmbeddedSoftware = new nEXTEmbeddedSoftware();
            try
            {
                nEXTEmbeddedSoftware = dataRepo.GetnEXTEmbeddedSoftwareByID(ID);
            }
            catch (Exception)
            {
            }
            return nEXTEmbeddedSoftware;
        }

        /// <summary>
        /// False means either that the repository reported nothing deleted or that the call threw.
        /// </summary>
        public bool DeletenEXTEmbeddedSoftwareByID(Guid ID)
        {
            bool isDeleted = false;
            try
            {
                isDeleted = dataRepo.DeletenEXTEmbeddedSoftwareByID(ID);
            }
            catch (Exception)
            {
            }
            return isDeleted;
        }

        /// <summary>
        /// The ID argument is not passed to the constructor, whose first argument is DNumberID.
        /// Guid.Empty is returned when the insert throws.
        /// </summary>
        public Guid CreatenEXTEmbeddedSoftware(Guid ID, Guid DNumberID, string Name, string Description, string FirmwareNumber, string FirmwareName, string GeneratedBy, string GeneratedOn, string CompatiblePumpModelListXML, string CompatibleProcessorBoardListXML, string CompatibleBootLoaderListXML, string CompatibleDriveFirmwareListXML, string CompatibleDriveModuleListXML, string FileInformationListXML, string FileCRC, bool ReleaseVersion, bool CurrentReleaseVersion, Guid HeaderFileLink, Guid BinFileLink, Guid DatFileLink)
        {
            Guid inserted = System.Guid.Empty;
            try
            {
                inserted = dataRepo.CreatenEXTEmbeddedSoftware(new nEXTEmbeddedSoftware(DNumberID, Name, Description, FirmwareNumber, FirmwareName, GeneratedBy, GeneratedOn, CompatiblePumpModelListXML, CompatibleProcessorBoardListXML, CompatibleBootLoaderListXML, CompatibleDriveFirmwareListXML, CompatibleDriveModuleListXML, FileInformationListXML, FileCRC, ReleaseVersion, CurrentReleaseVersion, HeaderFileLink, BinFileLink, DatFileLink));
            }
            catch (Exception)
            {
            }
            return inserted;
        }

        /// <summary>
        /// Guid.Empty signals failure, whether the repository returns it or throws.
        /// </summary>
        public Guid UpdatenEXTEmbeddedSoftwareByID(nEXTEmbeddedSoftware UpdatenEXTEmbeddedSoftware)
        {
            Guid rowUpdated = System.Guid.Empty;
            try
            {
                rowUpdated = dataRepo.UpdatenEXTEmbeddedSoftwareByID(UpdatenEXTEmbeddedSoftware);
            }
            catch (Exception)
            {
                rowUpdated = System.Guid.Empty;
            }
            return rowUpdated;
        }

        /// <summary>
        /// There is no try/catch here, so repository exceptions reach the caller.
        /// </summary>
        public Guid InsertnEXTEmbeddedSoftwareWithTimeStampSet(nEXTEmbeddedSoftware UpdatenEXTEmbeddedSoftware)
        {
            return dataRepo.InsertnEXTEmbeddedSoftwareWithTimeStampSet(UpdatenEXTEmbeddedSoftware);
        }

    }
}
