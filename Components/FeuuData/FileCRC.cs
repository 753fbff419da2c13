using System;

namespace FeuuData
{
    /// <summary>
    /// All state lives in shared static fields, so each PerformChecksum call overwrites the crc and
    /// checksum that GetCRC, GetChecksum and ConvertCRCToByteArray() read back. Calls from
    /// different threads must not interleave.
    /// </summary>
    public static class FileCRC
    {
        private static ushort crc;
        private static ushort checksum;

        /// <summary>
        /// Add a byte to the CRC 
        /// </summary>
        /// <param name="data">byte to add to CRC</param>
        private static void AddByteToCRC(byte data)
        {
            byte i;

            // This is the reflected CRC-16 with polynomial 0xA001, processed least-significant bit
            // first. With seed 0xFFFF it is the Modbus-style CRC-16.
            crc = (ushort)(crc ^ data);

            // Each of the 8 shifts handles one bit of the byte. When the bit shifted out is 1, the
            // polynomial is folded back in.
            for (i = 0; i < 8; i++)
            {
                ushort val = crc;
                val = (ushort)(val & 0x0001);
                if (1 == val)
                {
                    crc >>= 1;
                    crc ^= 0xA001;
                }
                else
                {
                    crc >>= 1;
                }
            }

        }
        /// <summary>
        /// This computes the same reflected CRC as AddByteToCRC but always starts from 0xFFFF. It
        /// uses only local state, so it leaves the shared fields untouched. lastByte is inclusive.
        /// </summary>
        private static ushort ChecksumCalculation(byte[] dataToSend, int firstByte, int lastByte)
        {
            ushort CRCValue = 0xFFFF;
            //
            // Add the bytes
            //
            for (int index = firstByte; index <= lastByte; index++)
            {
                ushort val;
                CRCValue ^= dataToSend[index];

                for (int index1 = 0; index1 < 8; index1++)
                {
                    val = CRCValue;
                    val = (ushort)(val & 0x0001);
                    // The shift happens before the XOR, but the low bit was saved in val first, so
                    // the result matches AddByteToCRC.
                    CRCValue >>= 1;
                    if (1 == val)
                    {
                        CRCValue ^= 0xA001;
                    }
                }

            }

            return CRCValue;
        }
        /// <summary>
        /// Calculate the actual CRC
        /// </summary>
        /// <param name="FileData">File Data to calculate the CRC from</param>
        /// <param name="Startindex">Index of where to start</param>
        /// <param name="EndIndex">Index of the last byte to CRC from</param>
        public static void PerformChecksum(byte[] FileData, int Startindex, int EndIndex)
        {
            // Seed 0 is used here, so the result differs from a 0xFFFF-seeded CRC over the same
            // bytes.
            PerformChecksum(FileData, Startindex, EndIndex, 0);
        }// END PerformChecksum


        /// <summary>
        /// Performs CRC And Checksum both 
        /// </summary>
        /// <param name="FileData">Data to create Checksum for.</param>
        /// <param name="Startindex">Start index to create the Checksum for.</param>
        /// <param name="EndIndex">End index for creating the checksum</param>
        public static void PerformChecksum(byte[] FileData, int Startindex, int EndIndex, ushort crcSeed)
        {
            int index;
            // Both accumulators are reset on every call. EndIndex is inclusive, and a range where
            // EndIndex is below Startindex leaves crc equal to the seed and checksum equal to 0.
            crc = crcSeed;
            checksum = 0;
            for (index = Startindex; index <= EndIndex; index++)
            {
                AddByteToCRC(FileData[index]);
                // This is a plain byte sum that wraps modulo 65536. For example, 0xFFFF + 0x02
                // gives 0x0001.
                checksum = (ushort)(checksum + FileData[index]);

            }// END for each data element
        }


        /// <summary>
        /// Gets the checksum that was last performed.
        /// </summary>
        /// <returns>Calculated checksum this class.</returns>
        public static ushort GetChecksum()
        {
            return checksum;
        }



        /// <summary>
        /// Gets the crc value from the most recent calculation
        /// </summary>
        /// <returns>CRC data from class</returns>
        public static ushort GetCRC()
        {
            return crc;
        }// END GetCRC


        /// <summary>
        /// Swaps teh Bytes of a unint.
        /// </summary>
        public static uint SwapBytes(uint Value)
        {
            // Only the low 16 bits are used, and the upper 16 bits are dropped. For example,
            // 0x00AB12CD gives 0xCD12.
            return (Value & 0xFF00) >> 8 | (Value & 0xFF) << 8;
        }


        /// <summary>
        /// Provided to allow an another assembly to be able to compute a checksum
        /// </summary>
        /// <param name="Value">ushort Data to swap</param>
        public static ushort SwapBytes(ushort Value)
        {
            return (ushort)((Value & 0xFF00) >> 8 | (Value & 0xFF) << 8);
        }

        /// <summary>
        /// Converts two bytes to a 16 bit unsigned int
        /// </summary>
        public static ushort ConvertByteToCRC(byte MSByte, byte LSByte)
        {
            // MSByte goes into the high byte. For example, MSByte 0x12 and LSByte 0x34 give
            // 0x1234.
            long msbLong = ((long)MSByte) << 8;
            long lsbLong = (long)LSByte;
            return ((ushort)(msbLong + lsbLong));
        }

        /// <summary>
        /// Converts the checksum to a byte array
        /// </summary>
        /// <returns>byte array representing the checksum</returns>
        public static byte[] ConvertCRCToByteArray()
        {
            // BitConverter uses machine byte order, which is little-endian on typical .NET
            // Framework hosts. In that case 0x1234 gives { 0x34, 0x12 }.
            return BitConverter.GetBytes(checksum);
        }

        /// <summary>
        /// Converts a 16-bit crc value to a byte array
        /// </summary>
        /// <returns>byte array representing crc value</returns>
        public static byte[] ConvertCRCToByteArray(ushort crcValue)
        {
            return BitConverter.GetBytes(crcValue);
        }



        /// <summary>
        /// Method to compute the Checksum from data given to us.
        /// </summary>
        /// <param name="fileData">File Data to Check sum</param>
        /// <param name="fileType">Type of file the file data is from.</param>
        /// <param name="checkSum">Computed Checksum</param>
        /// <returns>True if the checksum stored in the file matches the computed one</returns>
        public static bool GetCheckSumForFile(byte[] fileData, string fileType, out string checkSum)
        {
            bool rtnGood = true;
            checkSum = string.Empty;


            if (fileData != null)
            {

                // endIndex is the number of trailing bytes left out of the CRC. For example, a
                // 100-byte file with endIndex 2 hashes bytes 0 through 97, which leaves out the
                // two stored CRC bytes.
                int startIndex = 0; int endIndex = 2;
                bool storedAsBigEndian = false;
                bool swapByteOrder = false;
                bool validFileType = true;
                ushort seed = 0xFFFF;
                // fileType must not be null. Matching ignores case, so enum names passed by
                // ValidateDataCrc must equal one of these labels apart from case.
                switch (fileType.ToLower())
                {
                    case "support processor":

                        startIndex = 0;
                        endIndex = 2;
                        swapByteOrder = false;
                        seed = 0;
                        break;

                    case "executive processor":
                        // Executive processor files leave the first 32 bytes out of the CRC.
                        startIndex = 32;
                        endIndex = 2;
                        swapByteOrder = false;
                        seed = 0;
                        break;

                    case "inverter binary":
                    case "next binary":
                    case "drivebinary":
                        startIndex = 0;
                        endIndex = 2;
                        swapByteOrder = true;
                        seed = 0xFFFF;
                        break;

                    case "inverter header":
                        startIndex = 0;
                        swapByteOrder = false;
                        endIndex = 19;
                        validFileType = true;
                        storedAsBigEndian = true;
                        seed = 0xFFFF;
                        break;

                    case "next header":
                    case "driveheader":


                        // A trailing CR LF is removed before hashing, so that these text files
                        // give the same CRC with or without a final line break. This check needs
                        // at least two bytes of data.
                        if (fileData[fileData.Length - 1] == '\n' && fileData[fileData.Length - 2] == '\r')
                        {
                            byte[] tempData = new byte[fileData.Length - 2];
                            System.Array.Copy(fileData, tempData, fileData.Length - 2);
                            fileData = tempData;
                        }

                        startIndex = 0;
                        swapByteOrder = false;
                        endIndex = 19;
                        validFileType = true;
                        storedAsBigEndian = true;
                        seed = 0xFFFF;
                        break;



                    case "next parameter set":
                    case "driveparameterset":
                        if (fileData[fileData.Length - 1] == '\n' && fileData[fileData.Length - 2] == '\r')
                        {
                            byte[] tempData = new byte[fileData.Length - 2];
                            System.Array.Copy(fileData, tempData, fileData.Length - 2);
                            fileData = tempData;
                        }
                        startIndex = 0;
                        swapByteOrder = false;
                        endIndex = 19;
                        validFileType = true;
                        storedAsBigEndian = true;
                        seed = 0xFFFF;
                        break;


                    case "inverter parameter set":
                        if (fileData[fileData.Length - 1] == '\n' && fileData[fileData.Length - 2] == '\r')
                        {
                            byte[] tempData = new byte[fileData.Length - 2];
                            System.Array.Copy(fileData, tempData, fileData.Length - 2);
                            fileData = tempData;
                        }
                        startIndex = 0;
                        swapByteOrder = false;
                        endIndex = 19;
                        validFileType = true;
                        storedAsBigEndian = true;
                        seed = 0xFFFF;
                        break;


                    // An unknown type skips validation entirely. The method then returns true and
                    // leaves checkSum empty.
                    default:
                        validFileType = false;
                        break;
                }


                if (validFileType)
                {
                    // The last byte hashed is at index Length - endIndex - 1. For header and
                    // parameter types this leaves the final 19 bytes out of the CRC.
                    FileCRC.PerformChecksum(fileData, startIndex, fileData.Length - endIndex - 1, seed);

                    int calColCRC = FileCRC.GetCRC();

                    checkSum = FileCRC.GetCRC().ToString();


                    if (storedAsBigEndian)
                    {
                        string storedCRCInFile = string.Empty;
                        System.Text.ASCIIEncoding utfAscii = new System.Text.ASCIIEncoding();
                        // Only "inverter header" can still end in CR LF here, because the other
                        // text types had it removed above. In that case the stored CRC sits just
                        // before those two characters.
                        if (utfAscii.GetString(fileData, fileData.Length - 2, 2) == "\r\n")
                        {
                            storedCRCInFile = utfAscii.GetString(fileData, fileData.Length - 6, 4);
                            // The stored CRC is 4 ASCII hex digits with the low byte first, so the
                            // two pairs are swapped before comparing. For example, "3412" becomes
                            // "1234".
                            storedCRCInFile = storedCRCInFile.Substring(2, 2) + storedCRCInFile.Substring(0, 2);
                        }
                        else
                        {
                            storedCRCInFile = utfAscii.GetString(fileData, fileData.Length - 4, 4);
                            storedCRCInFile = storedCRCInFile.Substring(2, 2) + storedCRCInFile.Substring(0, 2);
                        }

                        // "X" produces uppercase hex without padding, so the stored digits must be
                        // uppercase to match. For example, 0xABC becomes "ABC" and is then padded
                        // to "0ABC".
                        string calculatedCRC = calColCRC.ToString("X");
                        if (calculatedCRC.Length <= 3)
                        {
                            calculatedCRC = calculatedCRC.PadLeft(4);
                            calculatedCRC = calculatedCRC.Replace(' ', '0');
                        }
                        if (storedCRCInFile != calculatedCRC)
                            rtnGood = false;
                    }
                    else if (!ValidateCheckSum(swapByteOrder, fileData, checkSum))
                    {
                        rtnGood = false;
                    }
                }
            }
            else
            {
                rtnGood = false;
            }

            return rtnGood;
        }

        /// <summary>
        /// Validate the CRC of the data file with the CRC passed in.
        /// The CRC's must also match the fileType
        /// </summary>
        /// <param name="Data">File Data of for a specific file type</param>
        /// <param name="fileType">File Type to validate</param>
        /// <param name="crc">CRC </param>
        /// <returns>true if valid. false if invalid or there was an error.</returns>
        public static bool ValidateDataCrc(byte[] Data, FirmwareFileType fileType, string crc)
        {
            string dataCRC;
            // The string crc is compared with the decimal text of the computed CRC, not with hex
            // digits.
            bool isValid = GetCheckSumForFile(Data, fileType.ToString(), out dataCRC);
            if (isValid)
            {
                if (crc != dataCRC)
                {
                    isValid = false;
                }
            }
            return isValid;
        }

        /// <summary>
        /// Validates that the check sum passed in, matches the one page in Filedata
        /// </summary>
        /// <param name="swap">true if the data needs to be swapped. Pass in false if 
        /// the data is being passed in as when it was checksum'd</param>
        /// <param name="filedata">File data to check if the checksum matches.</param>
        /// <param name="checkSum">calculated checksum data to check against the checksum contined in fileData</param>
        /// <returns>True if it is valid, otherwise false.</returns>
        private static bool ValidateCheckSum(bool swap, byte[] filedata, string checkSum)
        {
            bool isValid = false;
            ushort storedCheckSum = 0;

            if (!swap)
            {
                // The last two bytes are read as big-endian. When swap is set they are reversed,
                // so a stored pair 0x34 0x12 is read as 0x1234.
                storedCheckSum = ConvertByteToCRC(filedata[filedata.Length - 2], filedata[filedata.Length - 1]);
            }
            else
            {
                storedCheckSum = ConvertByteToCRC(filedata[filedata.Length - 2], filedata[filedata.Length - 1]);
                storedCheckSum = (ushort)(((storedCheckSum & 0xFF00) >> 8) + ((storedCheckSum & 0xFF) << 8));
            }
            // checkSum is the decimal text produced by ushort.ToString(), so Convert.ToUInt16
            // parses it back to the same value.
            if (storedCheckSum == System.Convert.ToUInt16(checkSum))
            {
                isValid = true;
            }
            return isValid;
        }



    }
}
