/*
 * Loads firmware and parameter set files through the two injected loaders, then checks them
 * against a pump identity or their stored checksums. The compatibility checks wrap the single item
 * in a one-element list and pass it to UpdateFinder with the identity's parts. They return true
 * when any match comes back, and false on null input or on any exception. Checksum validation
 * checks the header file first and then each binary file listed in the firmware. The first failure
 * sets the message and returns false.
 */
using System;
using FeuuData.DataObjects;
using FeuuDataInterfaces;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalneVan;

namespace FeuuData
{
	public  class LoadUpdateItemController : ILoadUpdateItemController
	{
		IFirmwareLoader _firmwareLoader;
		IParameterSetLoader _paramSetLoader;
		public InEXTEmbeddedSoftware LoadSoftwareFile(string fileName)
		{
			return _firmwareLoader.Create(fileName);
		}

		public InEXTParameterInformation LoadParameterSetFile(string fileName)
		{
			return _paramSetLoader.Create(fileName);
		}
		/// <summary>
		/// checkModule picks the UpdateFinder overload that also takes id.Module. Casting to
		/// nEXTEmbeddedSoftware throws for any other implementation of the interface; the empty
		/// catch swallows that, so the method returns false.
		/// </summary>
		public bool IsFirmwareCompatibilityCheckOk(IPumpIdentity id, InEXTEmbeddedSoftware firmware, bool checkModule)
		{
			List<nEXTEmbeddedSoftware> matches = new List<nEXTEmbeddedSoftware>();
			try{
				if(id != null && firmware  != null)
				{
					if(checkModule)
					{
						matches = UpdateFinder.GetCompatibleFirmware(id.ControlPca, id.Module, id.Bootloader,id.Application, new List<nEXTEmbeddedSoftware> {(nEXTEmbeddedSoftware)firmware} ).ToList();
					}
					else
					{
						matches = UpdateFinder.GetCompatibleFirmware(id.ControlPca,  id.Bootloader,id.Application, new List<nEXTEmbeddedSoftware> {(nEXTEmbeddedSoftware)firmware} ).ToList();
					}
				}
			}
			catch {
			}
			return matches.Any();
		}
		public bool IsParamSetCompatibilityCheckOk(IPumpIdentity id, InEXTParameterInformation parameterInfo)
		{
			
			IEnumerable<nEXTParameterInformation> matches = new List<nEXTParameterInformation>();
			try{
				if(id != null && parameterInfo  != null)
				{
					// The identity parts go in the order Module, Application, Bootloader,
					// ControlPca, which is not the order the firmware check uses. A null result is
					// turned into an empty list so that Any() at the end cannot throw.
					IEnumerable<nEXTParameterInformation> matchAll=UpdateFinder.FindParameterSets(id.Module, id.Application, id.Bootloader,  id.ControlPca, new List<nEXTParameterInformation> {(nEXTParameterInformation)parameterInfo} );
					matches= matchAll==null ? new List<nEXTParameterInformation>() : matchAll.ToList();
				}
			}
			catch{
			}
			return matches.Any();

		}

		public bool ValidateFirmwareChecksums(string firmwareHeaderFileName, InEXTEmbeddedSoftware firmware, out string validationMessage)
		{
			validationMessage = string.Empty;
			try
			{
				byte[] fileByteStream = File.ReadAllBytes(firmwareHeaderFileName);

				string calculatedCRC;

				// The header bytes must pass the DriveHeader checksum calculation before its
				// result is compared with the firmware's stored CRC.
				if (!FileCRC.GetCheckSumForFile(fileByteStream, FirmwareFileType.DriveHeader.ToString(), out calculatedCRC))
				{
					validationMessage = "Header File CRC is invalid!";
					return false;
				}
				// Both CRC strings are parsed as 16-bit numbers, and the calculated one is passed
				// through SwapBytes before the comparison. Text that is not a number, or is out of
				// the 16-bit range, throws; the catch below then reports the exception message
				// instead of the CRC text.
				if (FileCRC.SwapBytes(System.Convert.ToUInt16(calculatedCRC)) != System.Convert.ToUInt16(firmware.FileCRC))
				{
					validationMessage = "Header File CRC is invalid!";
					return false;
				}

				foreach (FileInformation header in ((nEXTEmbeddedSoftware)firmware).FileInformationList)
				{
					// Entries with an empty file name are skipped. If the list has no usable
					// entries, only the header is validated.
					if (!String.IsNullOrEmpty(header.FileName))
					{
						byte[] binaryHeaderFileStream = File.ReadAllBytes(header.FileName);

						if (!FileCRC.GetCheckSumForFile(binaryHeaderFileStream, FirmwareFileType.DriveBinary.ToString(), out calculatedCRC))
						{
							validationMessage = String.Format("File CRC is invalid for '{0}'", header.FileName);
							return false;
						}
						// Binary CRCs are compared as exact strings, with no numeric parsing or
						// byte swap.
						if (calculatedCRC != header.FileCRC)
						{
							validationMessage = String.Format("File CRC is invalid for '{0}'", header.FileName);
							return false;
						}
					}
				}
			}
			catch (Exception e)
			{
				validationMessage = e.Message;
				return false;
			}

			return true;
		}
        public LoadUpdateItemController(IFirmwareLoader firmwareLoader, IParameterSetLoader paramSetLoader)
        {
            this._firmwareLoader = firmwareLoader;
            this._paramSetLoader = paramSetLoader;
        }
    }
}
