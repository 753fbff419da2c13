/*
 * Passes parameter set record operations to the ITalneRa repository. Every method except the
 * timestamped insert catches all exceptions and returns a default value: an empty list, a blank
 * object, false, or Guid.Empty. Callers therefore get no error detail and must rely on those
 * defaults.
 */
using System;
using System.Collections.Generic;
using FeuuData.API;
using FeuuData.DataObjects;
using FeuuDataInterfaces;

namespace FeuuData
{
    public class nEXTParameterInformationBL : InEXTParameterInformationBL
    {
        private ITalneRa dataRepo;

        public nEXTParameterInformationBL(ITalneRa talneRa)
        {
            this.dataRepo = talneRa;
        }

        /// <summary>
        /// A null list from the repository passes through; only an exception gives an empty list.
        /// </summary>
        public List<nEXTParameterInformation> GetnEXTParameterInformationList()
        {
            List<nEXTParameterInformation> nEXTParameterInformationList = new List<nEXTParameterInformation>();
            try
            {
                nEXTParameterInformationList = dataRepo.GetnEXTParameterInformationList();
            }
            catch (Exception)
            {
                return new List<nEXTParameterInformation>();
            }
            return nEXTParameterInformationList;
        }

        /// <summary>
        /// On an exception, a blank newly constructed object is returned rather than null.
        /// </summary>
        public nEXTParameterInformation GetnEXTParameterInformationByID(Guid ID)
        {
            nEXTParameterInformation nEXTParameterInformation = new nEXTParameterInformation();
            try
            {
                nEXTParameterInformation = dataRepo.GetnEXTParameterInformationByID(ID);
            }
            catch (Exception)
            {
            }
            return nEXTParameterInformation;
        }

        /// <summary>
        /// False covers both nothing deleted and a failed call.
        /// </summary>
        public bool DeletenEXTParameterInformationByID(Guid ID)
        {
            bool isDeleted = false;
            try
            {
                isDeleted = dataRepo.DeletenEXTParameterInformationByID(ID);
            }
            catch (Exception)
            {
            }
            return isDeleted;
        }

        /// <summary>
        /// BoosternEXT, MainnEXT and GenerationNumber are accepted but not passed to the
        /// constructor. The result is Guid.Empty if the insert throws.
        /// </summary>
        public Guid CreatenEXTParameterInformation(Guid FileDataID, string ParameterSetNumber, string ParameterSetName, string GeneratedBy, string GeneratedOn, string CompatiblePumpModelListXML, string CompatibleProcessorBoardListXML, string CompatibleDriveFirmwareListXML, string CompatibleDriveModuleListXML, bool BoosternEXT, bool MainnEXT, int GenerationNumber)
        {
            Guid inserted = System.Guid.Empty;
            try
            {
                inserted =
                    dataRepo.CreatenEXTParameterInformation(new nEXTParameterInformation(FileDataID,
                        ParameterSetNumber, ParameterSetName, GeneratedBy, GeneratedOn, CompatiblePumpModelListXML,
                        CompatibleProcessorBoardListXML, CompatibleDriveFirmwareListXML, CompatibleDriveModuleListXML));
            }
            catch (Exception)
            {
            }
            return inserted;
        }

        /// <summary>
        /// Guid.Empty is returned both when the repository returns it and when the update throws.
        /// </summary>
        public Guid UpdatenEXTParameterInformationByID(nEXTParameterInformation UpdatenEXTParameterInformation)
        {
            Guid rowUpdated = System.Guid.Empty;
            try
            {
                rowUpdated = dataRepo.UpdatenEXTParameterInformationByID(UpdatenEXTParameterInformation);
            }
            catch (Exception)
            {
                rowUpdated = System.Guid.Empty;
            }
            return rowUpdated;
        }

        /// <summary>
        /// Unlike the other methods, this one has no catch, so repository exceptions propagate to
        /// the caller.
        /// </summary>
        public Guid InsertnEXTParameterInformationWithTimeStampSet(nEXTParameterInformation UpdatenEXTParameterInformation)
        {
            return dataRepo.InsertnEXTParameterInformationWithTimeStampSet(UpdatenEXTParameterInformation);
        }
    }
}
