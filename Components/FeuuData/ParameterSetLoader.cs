/*
 * Builds parameter set information from a file path and its header key/value pairs. The
 * single-argument Create loads the pairs with ParameterSetHeader.Load and then delegates to the
 * other overload. That overload returns null when the file is missing, a required key is absent,
 * or anything else throws. CreateFile stores the raw file bytes through the file data layer under
 * the "Parameter Set" file type, creating that type the first time it is needed.
 */
using System;
using FeuuData.DataObjects;
using FeuuDataInterfaces;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace FeuuData
{
	public class ParameterSetLoader : IParameterSetLoader
	{
		InEXTParameterInformationBL _nEXTParameterInformation;
		IFileDataBL _fileData;
		IFileTypeBL _fileType;

		/// <summary>
		/// Passed as the checksum to CreateFile: the "0x" is stripped to give "0000", which parses
		/// as hex 0 and is stored as "0".
		/// </summary>
		private readonly string zero = "0x0000";
		private readonly string parameterSet = "Parameter Set";
		private readonly string parameterSetNameKey = "PARAMETER_SET_NAME";
		private readonly string parameterSetNumberKey = "PARAMETER_SET_NUMBER";
		private readonly string generatedByKey = "GENERATED_BY";
		private readonly string generatedOnKey = "GENERATED_ON";
        private readonly string compatibleDriveModuleAddressKey = "COMPATIBLE_DRIVE_MODULE_ADDRESS";
        private readonly string compatibleDriveModuleListKey = "COMPATIBLE_DRIVE_MODULE_LIST";
        private readonly string compatibleDriveFirmwareAddressKey = "COMPATIBLE_DRIVE_FIRMWARE_ADDRESS";
        private readonly string compatibleDriveFirmwareListKey = "COMPATIBLE_DRIVE_FIRMWARE_LIST";

		public ParameterSetLoader(InEXTParameterInformationBL nEXTParamInfo, IFileDataBL fileData,
			IFileTypeBL fileType)
		{
			if (nEXTParamInfo == null || fileData == null || fileType == null)
			{
				throw new ArgumentNullException("Could not create parameter set loader - null argument");
			}
			_nEXTParameterInformation = nEXTParamInfo;
			_fileData = fileData;
			_fileType = fileType;
		}
		public InEXTParameterInformation Create(string path)
		{
			// ParameterSetHeader.Load runs before the other overload checks that the file exists.
			return Create(path, ParameterSetHeader.Load( path));
		}

		public InEXTParameterInformation Create(string path, Dictionary<string, string> keyValues)
		{
			if (!File.Exists(path))
			{
				return null;
			}

			InEXTParameterInformation parameterSetInfo;
			try
			{
				// Dictionary indexing throws KeyNotFoundException when a key is absent; the catch
				// below turns that into a null result.
				CompatibleDriveModule driveModule = new CompatibleDriveModule{ Address = keyValues[this.compatibleDriveModuleAddressKey], CompatibleDriveModules = keyValues[this.compatibleDriveModuleListKey]};
				CompatibleDriveFirmware driveFirmware = new CompatibleDriveFirmware{ Address = keyValues[this.compatibleDriveFirmwareAddressKey], CompatibleDriveFirmwareNumbers = keyValues[this.compatibleDriveFirmwareListKey]};
				// Arguments are evaluated left to right, so CreateFile stores the file before the
				// name, number and generated keys are looked up. A missing one of those keys still
				// gives null, but only after the file data has been written. The pump model list
				// gets one entry with empty strings, and the processor board list stays empty.
				parameterSetInfo = new DataObjects.nEXTParameterInformation(CreateFile(path, this.parameterSet, this.zero),
						keyValues[this.parameterSetNameKey],
						keyValues[this.parameterSetNumberKey],
						keyValues[this.generatedByKey],
						keyValues[this.generatedOnKey],
						new List<CompatiblePumpModel>{new CompatiblePumpModel("", "")},
						new List<CompatibleProcessorBoard>{},
						new List<CompatibleDriveFirmware>{driveFirmware},
						new List<CompatibleDriveModule>{driveModule});
			}
			catch (Exception)
			{
				parameterSetInfo = null;
			}
			return parameterSetInfo;
		}

		private Guid CreateFile(string path, string type, string checksum)
		{
			if (!File.Exists(path))
				return Guid.Empty;

			using (BinaryReader br = new BinaryReader(File.Open(path, FileMode.Open, FileAccess.Read)))
			{
				string strippedChecksum = checksum;
				// Only values longer than two characters lose their first two characters, e.g.
				// "0x1A" becomes "1A" and parses to 26; a value such as "FF" is parsed whole.
				if (checksum.Length > 2)
				{
					strippedChecksum = checksum.Remove(0, 2);
				}
				string crc = int.Parse(strippedChecksum, NumberStyles.HexNumber).ToString();
				byte[] data = br.ReadBytes((int)br.BaseStream.Length);

				// Looks up the file type by its exact name. If none exists it is created, and if
				// several match, the first is used.
				var types = from t in _fileType.GetFileTypes() where t.Type == type select t.ID;
				Guid typeID = types.Count() == 0 ? _fileType.CreateFileType(type).ID : types.First();

				// Only the file name is stored, not the directory part of the path.
				return _fileData.CreateFile(typeID, Path.GetFileName(path), data, crc);
			}
		}
	}
}
