// Stand-in for the pump controller, used by tests and by hand on Linux.
// Holds the register map and the file records written, loaded from a JSON data file.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace PumpSimulator
{
    // One block of consecutive registers from address: "values", or "text" (two ASCII
    // characters per register); "length" pads with zeros or cuts to that many registers.
    public class RegisterBlock
    {
        [JsonProperty("address")] public ushort Address;
        [JsonProperty("values")] public List<ushort> Values;
        [JsonProperty("text")] public string Text;
        [JsonProperty("length")] public int? Length;
    }

    // Paged registers: writing n to register "select" shows entries[n] from "address" on; an
    // empty entry, or n past the last, changes nothing. Several pages may share one "select".
    public class PageBlock
    {
        [JsonProperty("select")] public ushort Select;
        [JsonProperty("address")] public ushort Address;
        [JsonProperty("entries")] public List<List<ushort>> Entries = new List<List<ushort>>();
    }

    // The whole data file: { "slaveAddress": 1, "registers": [ blocks ], "pages": [ pages ] }.
    public class PumpData
    {
        [JsonProperty("slaveAddress")] public byte SlaveAddress = 1;
        [JsonProperty("registers")] public List<RegisterBlock> Registers = new List<RegisterBlock>();
        [JsonProperty("pages")] public List<PageBlock> Pages = new List<PageBlock>();
    }

    public class RegisterMap
    {
        public byte SlaveAddress { get; private set; }
        public Dictionary<ushort, ushort> Registers { get; } = new Dictionary<ushort, ushort>();
        public Dictionary<(ushort File, ushort Record), byte[]> FileRecords { get; } =
            new Dictionary<(ushort File, ushort Record), byte[]>();

        public static RegisterMap Load(string path)
        {
            PumpData data = JsonConvert.DeserializeObject<PumpData>(File.ReadAllText(path));
            RegisterMap map = new RegisterMap { SlaveAddress = data.SlaveAddress, _pages = data.Pages ?? new List<PageBlock>() };
            foreach (RegisterBlock block in data.Registers ?? new List<RegisterBlock>())
            {
                List<ushort> values = block.Values ?? TextToRegisters(block.Text ?? "");
                int count = block.Length ?? values.Count;
                for (int i = 0; i < count; i++)
                    map.Registers[(ushort)(block.Address + i)] = i < values.Count ? values[i] : (ushort)0;
            }
            return map;
        }

        // ASCII, two characters per register, high byte first, the last one zero padded.
        static List<ushort> TextToRegisters(string text)
        {
            List<ushort> result = new List<ushort>();
            for (int i = 0; i < text.Length; i += 2)
                result.Add((ushort)(((byte)text[i] << 8) | (i + 1 < text.Length ? (byte)text[i + 1] : 0)));
            return result;
        }

        public bool Contains(ushort start, int count)
        {
            for (int i = 0; i < count; i++)
                if (!Registers.ContainsKey((ushort)(start + i)))
                    return false;
            return true;
        }

        public ushort Read(ushort address) => Registers[address];

        public void Write(ushort address, ushort value)
        {
            Registers[address] = value;
            foreach (PageBlock page in _pages)
                if (page.Select == address && value < page.Entries.Count)
                    for (int i = 0; i < page.Entries[value].Count; i++)
                        Registers[(ushort)(page.Address + i)] = page.Entries[value][i];
        }

        private List<PageBlock> _pages;

        public void WriteRecord(ushort file, ushort record, byte[] data) => FileRecords[(file, record)] = data;
    }
}
