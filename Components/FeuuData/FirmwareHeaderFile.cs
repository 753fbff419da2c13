/*
 * Parses a firmware header text file into header fields and a list of image files, and can also
 * format header lines back into text. Load reads every line and tokenizes each one with
 * TokenizeLine into a line type plus comma-separated parameters. It then walks the tokens in a
 * fixed order through GetNextLine: header kind, firmware number, name, generated-by, generated-on,
 * any compatibility lines, then repeated FILE NAME, FILE NUMBER and LOAD FILE CRC groups up to
 * FILE CRC. Each listed image is read from the header's own folder and its CRC checked. Problems
 * go through Error into ErrorMessage and Errors, which Load resets at its start, so the error
 * helpers need Load to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;

namespace FeuuData
{
    /// <summary>
    /// Holds the parsed header; fields are assigned only as Load reaches them, so a failed Load can
    /// leave some fields filled and others at their earlier values.
    /// </summary>
    public class FirmwareHeaderFile
    {
        /// <summary>
        /// Set by Load from the first line; only the drive, client interface and motor-control
        /// headers map to a value, and any other first line makes Load fail.
        /// </summary>
        public FirmwareTypes Type;

        /// <summary>
        /// Parameter of the FIRMWARE NUMBER line, with surrounding quotes removed by
        /// GetStringParameter.
        /// </summary>
        public string DNumber;
        public string Name;
        public string GeneratedBy;
        public string GeneratedOn;

        public string PumpGeneration;
        public string EquipmentType;
        [XmlIgnore]
        public Guid GenerationId;
        [XmlIgnore]
        public Guid EquipmentId;
        /// <summary>
        /// Parsed from the last line (FILE CRC) as a signed int, so a hex value with the top bit
        /// set, such as 0xFFFFFFFF, is stored as -1.
        /// </summary>
        public int Crc;

        /// <summary>
        /// Replaced by a new list in Load once the FILE CRC line is confirmed; entries keep header
        /// order and are numbered from 1.
        /// </summary>
        public List<ImageFileInfo> Files;
        /// <summary>
        /// Directory of the loaded header; each image file name is combined with it and must
        /// resolve inside it.
        /// </summary>
        public string FilePath;
        /// <summary>
        /// ErrorMessage keeps only the first error reported since Load began, while Errors collects
        /// every error in order.
        /// </summary>
        [XmlIgnore]
        public string ErrorMessage;
        public List<string> Errors;

        /// <summary>
        /// These compatibility objects start non-null so Load can set Address and append to their
        /// lists; a second line of the same kind overwrites Address and appends further entries.
        /// </summary>
        public FeuuData.DataObjects.CompatibleProcessorBoard CompatibleProcessorBoard =
            new FeuuData.DataObjects.CompatibleProcessorBoard();
        public FeuuData.DataObjects.CompatibleBootLoader CompatibleBootLoader =
            new FeuuData.DataObjects.CompatibleBootLoader();
        public FeuuData.DataObjects.CompatibleDriveFirmware CompatibleFirmware =
            new FeuuData.DataObjects.CompatibleDriveFirmware();
        public FeuuData.DataObjects.CompatibleDriveModule CompatibleModule =
            new FeuuData.DataObjects.CompatibleDriveModule();

        /// <summary>
        /// One token record per source line, in file order, built by Load; Load's index k points
        /// into this list.
        /// </summary>
        private List<TokenizedLine> lineTokens;

        public FirmwareHeaderFile()
        {
            Files = new List<ImageFileInfo>();
        }

        /// <summary>
        /// Keyword identifiers for header lines; Invalid marks an unrecognised line, Compatible is
        /// the line type of every COMPATIBLE line (its kind is the second keyword token), and
        /// EndOfFile comes only from GetNextLine past the last line.
        /// </summary>
        internal enum Tokens
        {
            Invalid = 0,
            LegacyFirmwareHeader,
            SupportFirmwareHeader,
            ExecutiveFirmwareHeader,
            DriveFirmwareHeader,
            ClientInterfaceFirmwareHeader,
            MotorControlFirmwareHeader,
            FirmwareNumber,
            FirmwareName,
            GeneratedBy,
            GeneratedOn,
            PumpGeneration,
            EquipmentType,
            FileName,
            FileType,
            FileNumber,
            LoadFileCrc,
            FileCrc,
            Compatible,
            CompatibleProcessorBoard,
            CompatibleBootLoader,
            CompatibleFirmware,
            CompatibleModule,
            ConstNumber,
            ConstString,
            EndOfFile
        }

        /// <summary>
        /// Example: DNumber "D100" and Name "Main" give "D100:Main".
        /// </summary>
        public override string ToString()
        {
            return $"{DNumber}:{Name}";
        }

        /// <summary>
        /// Joins the lines with Environment.NewLine after each one, then casts each char to a byte,
        /// keeping only its low eight bits, so characters above 0xFF do not round-trip.
        /// </summary>
        private byte[] ConvertToByteArray(List<string> lines)
        {
            string charLine = "";
            foreach (string p in lines)
            {
                charLine += p + Environment.NewLine;
            }
            byte[] d = new byte[charLine.Length];
            for (int i = 0; i < charLine.Length; i++)
            {
                d[i] = (byte)charLine[i];
            }
            return d;
        }

        /// <summary>
        /// A null param writes the bare header; any other value, even an empty string, writes the
        /// header, ": " and the value, e.g. // FILE NAME: "a.bin".
        /// </summary>
        private void AddLineMoreBase(ref List<string> lines, string header, string param)
        {
            string line = header;
            if (param != null) line = header + ": " + param;
            lines.Add(line);
        }


        /// <summary>
        /// Uses the same prefixes that TokenizeLine recognises; tokens with no prefix here, such as
        /// Compatible, Invalid or EndOfFile, write "// ERROR", which tokenizes as Invalid.
        /// </summary>
        private void AddLineBase(ref List<string> lines, Tokens token, string param)
        {
            string tok = null;
            switch (token)
            {
                case Tokens.LegacyFirmwareHeader:
                    tok = "// LEGACY FIRMWARE HEADER FILE";
                    break;

                case Tokens.SupportFirmwareHeader:
                    tok = "// SUPPORT FIRMWARE HEADER FILE";
                    break;

                case Tokens.ExecutiveFirmwareHeader:
                    tok = "// EXECUTIVE FIRMWARE HEADER FILE";
                    break;

                case Tokens.DriveFirmwareHeader:
                    tok = "// DRIVE FIRMWARE HEADER FILE";
                    break;

                case Tokens.ClientInterfaceFirmwareHeader:
                    tok = "// CLIENT INTERFACE FIRMWARE HEADER FILE";
                    break;

                case Tokens.MotorControlFirmwareHeader:
                    tok = "// MOTOR-CONTROL FIRMWARE HEADER FILE";
                    break;

                case Tokens.FirmwareNumber:
                    tok = "// FIRMWARE NUMBER";
                    break;

                case Tokens.FirmwareName:
                    tok = "// FIRMWARE NAME";
                    break;

                case Tokens.GeneratedBy:
                    tok = "// GENERATED BY";
                    break;

                case Tokens.GeneratedOn:
                    tok = "// GENERATED ON";
                    break;

                case Tokens.PumpGeneration:
                    tok = "// PUMP GENERATION";
                    break;

                case Tokens.EquipmentType:
                    tok = "// EQUIPMENT TYPE";
                    break;

                case Tokens.FileName:
                    tok = "// FILE NAME";
                    break;

                case Tokens.FileType:
                    tok = "// FILE TYPE";
                    break;

                case Tokens.FileNumber:
                    tok = "// FILE NUMBER";
                    break;

                case Tokens.LoadFileCrc:
                    tok = "// LOAD FILE CRC";
                    break;

                case Tokens.FileCrc:
                    tok = "// FILE CRC";
                    break;

                case Tokens.CompatibleProcessorBoard:
                    tok = "// COMPATIBLE PROCESSOR BOARD";
                    break;

                case Tokens.CompatibleBootLoader:
                    tok = "// COMPATIBLE BOOT LOADER";
                    break;

                case Tokens.CompatibleFirmware:
                    tok = "// COMPATIBLE DRIVE FIRMWARE";
                    break;

                case Tokens.CompatibleModule:
                    tok = "// COMPATIBLE DRIVE MODULE";
                    break;

                default:
                    tok = "// ERROR";
                    break;
            }

            AddLineMoreBase(ref lines, tok, param);
        }

        /// <summary>
        /// Writes the bare prefix with no colon, unlike the object overload called with null, which
        /// passes an empty string and so writes "prefix: ".
        /// </summary>
        private void AddLine(ref List<string> lines,  Tokens token)
        {
            AddLineBase(ref lines, token, null);
        }

        /// <summary>
        /// Strings are quoted, string lists are joined with " ," (["A","B"] gives A ,B), and
        /// anything else is converted to ushort and written as four hex digits, so 26 becomes
        /// 0x001A; Convert.ToUInt16 throws for values outside 0 to 65535 or for objects it cannot
        /// convert.
        /// </summary>
        private void AddLine(ref List<string> lines,  Tokens token, object param)
        {
            string s = "";
            if (param != null)
            {
                if (param is string)
                {
                    s = "\"" + param + "\"";
                }
                else if (param is List<string>)
                {
                    foreach (string p in (param as List<string>))
                    {
                        if (s.Length != 0)
                        {
                            s += " ,";
                        }
                        s += p;
                    }
                }
                else
                {
                    // assume numeric parameter
                    ushort num_val = Convert.ToUInt16(param);
                    s = "0x" + num_val.ToString("X4");
                }
            }
            AddLineBase(ref lines, token, s);
        }

        /// <summary>
        /// Returns true only when the whole line sequence parses; a missing image, an unreadable
        /// image or a CRC mismatch is recorded in Errors but still returns true, so callers need to
        /// check Errors as well as the result.
        /// </summary>
        public bool Load(string filename)
        {
            // Set before reading so image file names resolve relative to the header's own
            // directory.
            FilePath = Path.GetDirectoryName(filename);
            ErrorMessage = "";
            Errors = new List<string>();
            string[] lines;
            try
            {
                byte[] b = File.ReadAllBytes(filename);
                lines = File.ReadAllLines(filename);
            }
            catch
            {
                // Any read failure, such as a missing file or denied access, is reported as this
                // one generic message.
                Error("Invalid file");
                return false;
            }

            lineTokens = new List<TokenizedLine>();
            int i = 0;
            foreach (string line in lines)
            {
                TokenizedLine lineTokenized;
                TokenizeLine(line, out lineTokenized);
                // SourceLineNum is the zero-based index into lines and is used to quote the
                // offending text in error messages.
                lineTokenized.SourceLineNum = i;
                i++;
                if (lineTokenized.LineType == Tokens.Invalid)
                {
                    // Parsing goes on after an unrecognised line; whether Load then fails depends
                    // on where the line sits in the expected sequence.
                    Error("Unexpected line", lines[lineTokenized.SourceLineNum]);
                }
                lineTokens.Add(lineTokenized);
            }

            // A header, four descriptive lines and at least one three-line file entry plus the
            // final FILE CRC make nine lines; fewer returns false without an error message.
            if (lineTokens.Count < 9)
            {
                return false;
            }

            int k = -1;

            GetNextLine(this.lineTokens, ref k, out TokenizedLine lt);
            // Legacy, support and executive headers are tokenized but rejected here as an unknown
            // header type.
            switch (lt.LineType)
            {
                case Tokens.DriveFirmwareHeader:
                    Type = FirmwareTypes.DriveFirmware;
                    break;

                case Tokens.ClientInterfaceFirmwareHeader:
                    Type = FirmwareTypes.ClientInterfaceFirmware;
                    break;

                case Tokens.MotorControlFirmwareHeader:
                    Type = FirmwareTypes.MotorControlFirmware;
                    break;

                default:
                    Error("Unknown Header type", lines[lt.SourceLineNum]);
                    return false;
            }

            // The four descriptive lines must appear in exactly this order; the first mismatch
            // reports the expected keyword at k + 1 as a one-based line number and stops. PUMP
            // GENERATION, EQUIPMENT TYPE and FILE TYPE lines have no place in this sequence.
            GetNextLine(this.lineTokens, ref k, out lt);
            if (lt.LineType == Tokens.FirmwareNumber)
            {
                if (!GetStringParameter(lt, ref DNumber))
                {
                    return false;
                }
                GetNextLine(this.lineTokens, ref k, out lt);
            }
            else
            {
                ErrorAt("Expected FIRMWARE NUMBER", k);
                return false;
            }

            if (lt.LineType == Tokens.FirmwareName)
            {
                if (!GetStringParameter(lt, ref Name))
                {
                    return false;
                }
                GetNextLine(this.lineTokens, ref k, out lt);
            }
            else
            {
                ErrorAt("Expected FIRMWARE NAME", k);
                return false;
            }

            if (lt.LineType == Tokens.GeneratedBy)
            {
                if (!GetStringParameter(lt, ref GeneratedBy))
                {
                    return false;
                }
                GetNextLine(this.lineTokens, ref k, out lt);
            }
            else
            {
                ErrorAt("Expected GENERATED BY", k);
                return false;
            }

            if (lt.LineType == Tokens.GeneratedOn)
            {
                if (!GetStringParameter(lt, ref GeneratedOn))
                {
                    return false;
                }
                GetNextLine(this.lineTokens, ref k, out lt);
            }
            else
            {
                ErrorAt("Expected GENERATED ON", k);
                return false;
            }

            // Zero or more COMPATIBLE lines may follow. For each one, the first parameter becomes
            // Address and the rest are appended as split, so ": 0x10, A, B" gives Address 0x10 and
            // entries " A" and " B", each keeping the space after its comma.
            while (lt.LineType == Tokens.Compatible)
            {
                switch (lt.KeywordTokens[1])
                {
                    case Tokens.CompatibleProcessorBoard:
                        CompatibleProcessorBoard.Address = lt.Parameters[0];
                        CompatibleProcessorBoard.CompatibleProcessorBoardList.AddRange(lt.Parameters.GetRange(1, lt.Parameters.Count - 1));
                        break;
                    case Tokens.CompatibleBootLoader:
                        CompatibleBootLoader.Address = lt.Parameters[0];
                        CompatibleBootLoader.CompatibleBootLoaderList.AddRange(lt.Parameters.GetRange(1, lt.Parameters.Count - 1));
                        break;
                    case Tokens.CompatibleFirmware:
                        CompatibleFirmware.Address = lt.Parameters[0];
                        CompatibleFirmware.CompatibleDriveFirmwareList.AddRange(lt.Parameters.GetRange(1, lt.Parameters.Count - 1));
                        break;
                    case Tokens.CompatibleModule:
                        CompatibleModule.Address = lt.Parameters[0];
                        CompatibleModule.CompatibleDriveModulesList.AddRange(lt.Parameters.GetRange(1, lt.Parameters.Count - 1));
                        break;
                }

                GetNextLine(this.lineTokens, ref k, out lt);
            }

            // CRC must be last line in file

            if (lineTokens[lineTokens.Count - 1].LineType != Tokens.FileCrc)
            {
                return false;
            }

            if (!GetIntParameter(lineTokens[lineTokens.Count - 1], ref Crc))
            {
                return false;
            }

            // read in files

            if (lt.LineType != Tokens.FileName)
            {
                ErrorAt("Expected FILE NAME", k);
                return false;
            }

            Files = new List<ImageFileInfo>();

            int file_count = 0;
            // Each pass consumes one FILE NAME, FILE NUMBER and LOAD FILE CRC group. The loop ends
            // when the next token is FILE CRC; running out of lines yields EndOfFile, which fails
            // the FILE NAME check.
            while (lt.LineType != Tokens.FileCrc)
            {
                ImageFileInfo fi = new ImageFileInfo();

                if (lt.LineType == Tokens.FileName)
                {
                    if (!GetStringParameter(lt, ref fi.Filename))
                    {
                        return false;
                    }
                    GetNextLine(this.lineTokens, ref k, out lt);
                }
                else
                {
                    ErrorAt("Expected FILE NAME", k);
                    return false;
                }

                // Every image is typed as a drive binary, and that type is passed to the CRC check
                // below.
                fi.Type = FirmwareFileType.DriveBinary;

                if (lt.LineType == Tokens.FileNumber)
                {
                    int fileNumber = 0;
                    if (!GetIntParameter(lt, ref fileNumber))
                    {
                        return false;
                    }
                    // Numbers must run 1, 2, 3 in file order; a gap or repeat, e.g. 1 then 3,
                    // returns false with no error message.
                    if (fileNumber != (file_count + 1))
                    {
                        return false;
                    }
                    GetNextLine(this.lineTokens, ref k, out lt);
                    fi.Number = fileNumber;
                }
                else
                {
                    ErrorAt("Expected FILE NUMBER", k);
                    return false;
                }

                if (lt.LineType == Tokens.LoadFileCrc)
                {
                    if (!GetUintParameter(lt, ref fi.Crc))
                    {
                        return false;
                    }
                    // The parsed CRC goes through FileCRC.SwapBytes before it is stored and
                    // validated, so fi.Crc holds the swapped value.
                    fi.Crc = FileCRC.SwapBytes(fi.Crc);
                    GetNextLine(this.lineTokens, ref k, out lt);

                    try
                    {
                        string filepath = Path.Combine(FilePath, fi.Filename);
                        // A name that resolves outside the header folder, e.g. one starting with
                        // "..", stops Load with an error.
                        if (!IsInFolder(FilePath, filepath))
                        {
                            Error($"File {file_count + 1} is outside the header folder");
                            return false;
                        }
                        if (File.Exists(filepath))
                        {
                            fi.Data = File.ReadAllBytes(filepath);
                            // A mismatch is only recorded; the entry is still added with its data.
                            if (!FileCRC.ValidateDataCrc(fi.Data, fi.Type, fi.Crc.ToString()))
                            {
                                Error($"File {file_count + 1} has an invalid CRC");
                            }
                        }
                        else
                        {
                            // A missing image leaves Data null, but the entry is still added and
                            // numbering continues.
                            Error($"Error: file {file_count + 1} not found");
                        }
                    }
                    catch
                    {
                        Error($"Error loading data for file {file_count + 1}");
                    }

                    Files.Add(fi);
                    file_count++;
                }
                else
                {
                    ErrorAt("Expected LOAD FILE CRC", k);
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Resolves both paths to full form and compares case-insensitively, with a separator added
        /// to the root so that a folder C:\fw does not match C:\fw2\a.bin; an empty folder means
        /// the current directory.
        /// </summary>
        private static bool IsInFolder(string folder, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Advances the index and returns that token; once the last line is reached, it returns a
        /// new EndOfFile line and leaves the index unchanged.
        /// </summary>
        private void GetNextLine(List<TokenizedLine> lineTokens, ref int nextLineNum, out TokenizedLine nextLine)
        {
            if (nextLineNum < (lineTokens.Count - 1))
            {
                nextLine = lineTokens[++nextLineNum];
            }
            else
            {
                nextLine = new TokenizedLine();
                nextLine.LineType = Tokens.EndOfFile;
            }
        }

        /// <summary>
        /// Needs Errors to be non-null, which only Load ensures.
        /// </summary>
        private void Error(string Message)
        {
            if (string.IsNullOrEmpty(ErrorMessage))
            {
                ErrorMessage = Message;
            }
            Errors.Add(Message);
        }

        private void Error(string Message, string Info)
        {
            Error(Message + ": " + Info);
        }

        private void ErrorAt(string Message, int lineNumber)
        {
            if (lineNumber < lineTokens.Count)
            {
                Message += " at line " + (lineNumber + 1).ToString();
            }
            Error(Message);
        }


        private bool GetStringParameter(TokenizedLine tokenizedLine, ref string parameter)
        {
            return GetStringParameter(tokenizedLine, ref parameter, 0);
        }

        /// <summary>
        /// Trims whitespace and, if the value starts with a quote, strips every leading and
        /// trailing quote character; unquoted text is taken as is. Returns false only when the line
        /// has no parameter at that index.
        /// </summary>
        private bool GetStringParameter(TokenizedLine tokenizedLine, ref string parameter, int parameterNumber)
        {
            bool valid = false;

            if (parameterNumber >= tokenizedLine.Parameters.Count)
            {
                return false;
            }

            string stringToParse = tokenizedLine.Parameters[parameterNumber];

            stringToParse = stringToParse.Trim();

            if (stringToParse.Length > 0 && stringToParse[0] == '"')
            {
                parameter = stringToParse.Trim(new char[] { '"' });
                valid = true;
            }
            else
            {
                // must be just a const string
                parameter = stringToParse;
                valid = true;
            }

            return valid;
        }

        private bool GetIntParameter(TokenizedLine tokenizedLine, ref int parameter)
        {
            return GetIntParameter(tokenizedLine, ref parameter, 0);
        }

        /// <summary>
        /// A case-insensitive 0x prefix selects hex ("0x1A" gives 26), otherwise decimal; malformed
        /// or out-of-range text makes Convert throw rather than return false.
        /// </summary>
        private bool GetIntParameter(TokenizedLine tokenizedLine, ref int parameter, int parameterNumber)
        {
            bool valid = false;

            if (parameterNumber >= tokenizedLine.Parameters.Count)
            {
                return false;
            }

            string stringToParse = tokenizedLine.Parameters[parameterNumber];

            stringToParse = stringToParse.Trim();

            if (stringToParse.ToLower().StartsWith("0x"))
            {
                stringToParse = stringToParse.Substring(2);
                parameter = Convert.ToInt32(stringToParse, 16);
                valid = true;
            }
            else
            {
                // assume numerical value
                parameter = Convert.ToInt32(stringToParse);
                valid = true;
            }

            return valid;
        }


        private bool GetUintParameter(TokenizedLine tokenizedLine, ref uint parameter)
        {
            return GetUintParameter(tokenizedLine, ref parameter, 0);
        }

        /// <summary>
        /// Same rules as GetIntParameter but for uint, so 0xFFFFFFFF gives 4294967295 and a leading
        /// minus sign makes Convert throw.
        /// </summary>
        private bool GetUintParameter(TokenizedLine tokenizedLine, ref uint parameter, int parameterNumber)
        {
            bool valid = false;

            if (parameterNumber >= tokenizedLine.Parameters.Count)
            {
                return false;
            }

            string stringToParse = tokenizedLine.Parameters[parameterNumber];

            stringToParse = stringToParse.Trim();

            if (stringToParse.ToLower().StartsWith("0x"))
            {
                stringToParse = stringToParse.Substring(2);
                parameter = Convert.ToUInt32(stringToParse, 16);
                valid = true;
            }
            else
            {
                // assume numerical value
                parameter = Convert.ToUInt32(stringToParse);
                valid = true;
            }

            return valid;
        }

        /// <summary>
        /// Splits a line at its first colon: the text before it picks the line type and the text
        /// after it becomes the parameters.
        /// </summary>
        private void TokenizeLine(string line, out TokenizedLine tokenizedLine)
        {
            tokenizedLine = new TokenizedLine();
            string front;

            if (line.Contains(":"))
            {
                front = line.Substring(0, line.IndexOf(':'));
            }
            else
            {
                front = line;
            }

            // indentify full line tokens
            if (front.StartsWith("// COMPATIBLE"))
            {
                string mid = After(front, "// COMPATIBLE ");
                tokenizedLine.LineType = Tokens.Compatible;
                tokenizedLine.KeywordTokens.Add(Tokens.Compatible);
                switch (mid)
                {
                    case "PROCESSOR BOARD":
                        tokenizedLine.KeywordTokens.Add(Tokens.CompatibleProcessorBoard);
                        break;
                    case "PUMP-CONTROLLER PCA":
                        tokenizedLine.KeywordTokens.Add(Tokens.CompatibleProcessorBoard);
                        break;
                    case "BOOT LOADER":
                        tokenizedLine.KeywordTokens.Add(Tokens.CompatibleBootLoader);
                        break;
                    case "DRIVE FIRMWARE":
                        tokenizedLine.KeywordTokens.Add(Tokens.CompatibleFirmware);
                        break;
                    case "CLIENT-INTERFACE FIRMWARE":
                        tokenizedLine.KeywordTokens.Add(Tokens.CompatibleFirmware);
                        break;
                    case "MOTOR-CONTROL FIRMWARE":
                        tokenizedLine.KeywordTokens.Add(Tokens.CompatibleFirmware);
                        break;
                    case "DRIVE MODULE":
                        tokenizedLine.KeywordTokens.Add(Tokens.CompatibleModule);
                        break;
                    case "PUMP-CONTROLLER MODULE":
                        tokenizedLine.KeywordTokens.Add(Tokens.CompatibleModule);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Needs an exact match, so a space before the colon, as in "// FILE NAME : x",
                // makes the line Invalid.
                switch (front)
                {
                    case "// LEGACY FIRMWARE HEADER FILE":
                        tokenizedLine.LineType = Tokens.LegacyFirmwareHeader;
                        break;

                    case "// SUPPORT FIRMWARE HEADER FILE":
                        tokenizedLine.LineType = Tokens.SupportFirmwareHeader;
                        break;

                    case "// EXECUTIVE FIRMWARE HEADER FILE":
                        tokenizedLine.LineType = Tokens.ExecutiveFirmwareHeader;
                        break;

                    case "// DRIVE FIRMWARE HEADER FILE":
                        tokenizedLine.LineType = Tokens.DriveFirmwareHeader;
                        break;

                    case "// CLIENT INTERFACE FIRMWARE HEADER FILE":
                        tokenizedLine.LineType = Tokens.ClientInterfaceFirmwareHeader;
                        break;

                    case "// MOTOR-CONTROL FIRMWARE HEADER FILE":
                        tokenizedLine.LineType = Tokens.MotorControlFirmwareHeader;
                        break;

                    case "// FIRMWARE NUMBER":
                        tokenizedLine.LineType = Tokens.FirmwareNumber;
                        break;

                    case "// FIRMWARE NAME":
                        tokenizedLine.LineType = Tokens.FirmwareName;
                        break;

                    case "// GENERATED BY":
                        tokenizedLine.LineType = Tokens.GeneratedBy;
                        break;

                    case "// GENERATED ON":
                        tokenizedLine.LineType = Tokens.GeneratedOn;
                        break;

                    case "// PUMP GENERATION":
                        tokenizedLine.LineType = Tokens.PumpGeneration;
                        break;

                    case "// EQUIPMENT TYPE":
                        tokenizedLine.LineType = Tokens.EquipmentType;
                        break;

                    case "// FILE NAME":
                        tokenizedLine.LineType = Tokens.FileName;
                        break;

                    case "// FILE TYPE":
                        tokenizedLine.LineType = Tokens.FileType;
                        break;

                    case "// FILE NUMBER":
                        tokenizedLine.LineType = Tokens.FileNumber;
                        break;

                    case "// LOAD FILE CRC":
                        tokenizedLine.LineType = Tokens.LoadFileCrc;
                        break;

                    case "// FILE CRC":
                        tokenizedLine.LineType = Tokens.FileCrc;
                        break;

                    default:
                        tokenizedLine.LineType = Tokens.Invalid;
                        break;
                }
            }

            // look for parameters
            if (line.Contains(":") && line.IndexOf(':') < (line.Length - 1))
            {
                front = line.Substring(line.IndexOf(':') + 1);
                front = front.Trim();
                string[] list = front.Split(new char[] { ',' });
                foreach (string p in list)
                {
                    tokenizedLine.Parameters.Add(p);
                }
            }
        }


        /// <summary>
        /// Copies the items from startOffset to the end; returns null when startOffset is at or
        /// past Count, including for an empty list with offset 0.
        /// </summary>
        private string[] Slice(List<string> source, int startOffset)
        {
            string[] slice;
            if (startOffset < source.Count)
            {
                slice = new string[source.Count - startOffset];
                for (int i = startOffset; i < source.Count; i++)
                {
                    slice[i - startOffset] = source[i];
                }
            }
            else
            {
                return null;
            }
            return slice;
        }

        /// <summary>
        /// Returns the text after the first occurrence of delimiter, e.g. "// COMPATIBLE BOOT
        /// LOADER" gives "BOOT LOADER"; returns "" if the delimiter is absent, such as for a bare
        /// "// COMPATIBLE".
        /// </summary>
        private string After(string source, string delimiter)
        {
            if (source.IndexOf(delimiter) != -1)
            {
                return source.Substring(source.IndexOf(delimiter) + delimiter.Length,
                    source.Length - source.IndexOf(delimiter) - delimiter.Length);
            }
            return "";
        }
    }
}
