using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ParamSetUpdater
{
    public class ParameterSetParser
    {
        /// <summary>
        /// Commands accumulates across Load calls on the same instance.
        /// </summary>
        public ParameterSetParser()
        {
            Commands = new ArrayList();
        }

        public ParameterSetParser Load(byte[] file, bool optimize = true)
        {
            // optimize or unoptimized send command
            if (optimize == false)
            {
                // unoptimized send command
                CreateCommands(Parse(ToStringList(file)));
            }
            else
            {
                //optimized send command
                OptimizeCommands(Parse(ToStringList(file)));
            }

            return this;
        }

        // optimize can be used to write sets of registers start at different addresses, or write all registers in one write command
        // optimize set to false allows us to control number of registers in each command 
        public ParameterSetParser Load(string file, bool optimize = true)
        {
            // optimize or unoptimized send command
            if (optimize == false)
            {
                // unoptimized send command
                CreateCommands(Parse(ToStringList(file)));
            }
            else
            {
                //optimized send command
                OptimizeCommands(Parse(ToStringList(file)));
            }

            return this;
        }
        public ArrayList Commands { get; private set; }

        private static IEnumerable<string> ToStringList(string file)
        {
            var list = new List<string>();
            // A missing file yields an empty list rather than an error, so Load produces no
            // commands.
            if (File.Exists(file))
            {
                using (TextReader reader = new StreamReader(file))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        list.Add(line);
                    }
                }
            }

            return list;
        }

        private static IEnumerable<string> ToStringList(byte[] data)
        {
            var list = new List<string>();
            // Each byte becomes one char of the same value (Latin-1 style), so multi-byte UTF-8
            // text is not decoded; ReadLine splits on CR, LF or CRLF.
            var sr = new StringReader(new string(Array.ConvertAll(data, (b) => (char)b)));
            string s;
            while ((s = sr.ReadLine()) != null)
            {
                list.Add(s);
            }

            return list;
        }

        private static ArrayList Parse(IEnumerable<string> list)
        {
            var returnValue = new ArrayList();

            foreach (var item in list)
            {
                // Only the first '/' counts: text after it is dropped, and a line starting with
                // '/' is skipped whole.
                var commentIndex = item.IndexOf('/');
                var shortStr = "";
                if (commentIndex != 0)
                {
                    if (commentIndex == -1)
                    {
                        // no comments
                        shortStr = item;
                    }
                    else if (commentIndex > 0)
                    {
                        // found string before comments
                        shortStr = item.Substring(0, commentIndex);
                    }

                    // A line is taken as an assignment only if it holds "HR" (any case); other
                    // lines are ignored.
                    var hrIndex = shortStr.IndexOf("HR", StringComparison.OrdinalIgnoreCase);
                    if (hrIndex >= 0)
                    {
                        var data = new Register();
                        // The address is the hex text between the first "0x" and the '=' after
                        // "HR". For "HR 0x0010 = 0x00FF" that gives 0x10 and value 0xFF.
                        var tmpIndex = shortStr.IndexOf("=", hrIndex);
                        // This "0x" search is case-sensitive, unlike the "HR" one; a line with
                        // "HR" but no '=' or "0x" throws from Substring or Parse, and the
                        // exception leaves Load.
                        var i = shortStr.IndexOf("0x");
                        var addr = shortStr.Substring(i + 2, tmpIndex - i - 2);
                        // ushort.Parse throws OverflowException for values above 0xFFFF.
                        data.Address = ushort.Parse(addr, NumberStyles.HexNumber);
                        i = shortStr.IndexOf("0x", tmpIndex);
                        // The value runs to the end of the stripped text, so trailing spaces
                        // before a comment are included; HexNumber parsing tolerates leading and
                        // trailing white space.
                        var valueStr = shortStr.Substring(i + 2, shortStr.Length - i - 2);
                        data.Value = ushort.Parse(valueStr, NumberStyles.HexNumber);
                        returnValue.Add(data);
                    }
                }
            }

            return returnValue;
        }

        // this method converts the parsed list into single write commands 
        // to match pump behaviour (it ignores load directives when loaded across more than one message)
        // containing either 1 or up to 12 write commands per message 
        // doesn't optimize commands to span multiple ranges of registers
        private void CreateCommands(ArrayList list)
        {
            var registerData = new List<ushort>();

            // One command per register, each holding a single value, in file order; duplicates are
            // kept.
            foreach (Register register in list)
            {
                var message = new Registers { Address = register.Address };
                registerData.Clear();
                registerData.Add(register.Value);
                message.Value = registerData.ToArray();
                Commands.Add(message);
            }
        }

        // this method converts the parsed list into multiple registers write commands
        // suitable for sending to Simulator and sending to pump in single message
        // containing up to 12 write commands each spanning multiple ranges of registers per message 
        // this is achieved by finding sequential registers' ranges
        // assumes address range specified in hex file to be in ascending order
        private void OptimizeCommands(ArrayList list)
        {
            //contain one or list of register values spanning multiple address ranges
            var registerData = new List<ushort>();
            var firstInFile = true;
            //sequence start address
            ushort startAddr = 0;
            //last sequence address and current register address
            ushort lastAddr = 0;

            foreach (Register register in list)
            {
                // sequential check
                // if this is the first register in the file,
                // or next address isn't equal to last address + 1,  
                // or it can't fit in this command, i.e. command full or too many sequence, 
                // or being written in multple command if sequence spanning across two pages, i.e. next write page is a sqauence
                // or next address is in next section, i.e. new section
                // or next address in next page, i.e. new page
                // then save command and treat this register as point of new sequence
                if (firstInFile ||
                    register.Address != lastAddr + 1 || 
                    register.Address > startAddr + CommandsPerMessage - 1 || 
                    register.Address != lastAddr + 1 || 
                    register.Address % 16 == 0 )
                {
                    if (firstInFile)
                    {
                        firstInFile = false;
                    }
                    else
                    {
                        // command added after first time to avoid creating empty command
                        var optimizedRegisters = new Registers { Address = startAddr, Value = registerData.ToArray() };
                        Commands.Add(optimizedRegisters);
                    }

                    // The register that broke the run starts the next command, so every register
                    // lands in exactly one command.
                    startAddr = register.Address;
                    lastAddr = register.Address; 
                    registerData.Clear();
                    registerData.Add(register.Value);
                }
                else
                {
                    // next address is in sequence with current address and fit in message so added to it
                    lastAddr++;
                    registerData.Add(register.Value);
                }
            }

            // save last command
            if (registerData.Count > 0)
            {
                var optimizedRegisters = new Registers { Address = startAddr, Value = registerData.ToArray() };
                Commands.Add(optimizedRegisters);
            }
        }

        /// <summary>
        /// One parsed line: a single address and value.
        /// </summary>
        internal struct Register
        {
            public ushort Address;
            public ushort Value;
        }

        /// <summary>
        /// One write command: consecutive values starting at Address.
        /// </summary>
        public struct Registers
        {
            public ushort Address;
            public ushort[] Value;
        }

        /// <summary>
        /// Maximum registers in one optimized command.
        /// </summary>
        private const int CommandsPerMessage = 12;
    }
}
