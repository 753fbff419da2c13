/*
 * Holds the identity details read from a pump in settable properties. Family is derived from
 * Module through Drawing.Family and GetEnum, and two identities are compared by their part-number
 * and software strings.
 */
using System;

namespace ZalneVan
{
    [Serializable]
    public class PumpIdentity : IPumpIdentity
    {
        public byte Address { get; set; }

        public string ControlPca { get; set; }

        public string PowerPca { get; set; }

        public string Cartridge { get; set; }

        public string Bootloader { get; set; }

        public string Application { get; set; }

        public string Module { get; set; }

        public string ParameterSet { get; set; }

        public string Name { get; set; }

        public bool InBootloader { get; set; }

        public Family Family
        {
            get
            {
                try
                {
                    // For example, Module "X39801AB" gives "39801000", which is NxdsFamily. A
                    // Module shorter than six characters throws in Substring and lands in the
                    // catch. Non-numeric characters give Unknown through GetEnum's fallback.
                    return string.IsNullOrEmpty(Module) ? Family.Unknown : Drawing.Family(Module).GetEnum<Family>();
                }
                catch
                {
                    return Family.Unknown;
                }
            }
        }

        public override string ToString()
        {
            return string.Format(
                "Pump PCA={0} Bootloader={1} Application={2} Module={3} Parameter Set ={4} Cartridge={5}", ControlPca,
                Bootloader, Application, Module, ParameterSet, Cartridge);
        }

        public bool Equals(IPumpIdentity other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            // These are ordinal comparisons, and two nulls count as equal. Address, Name, PowerPca
            // and InBootloader are not compared.
            return string.Equals(ControlPca, other.ControlPca) &&
                string.Equals(Bootloader, other.Bootloader) &&
                string.Equals(Application, other.Application) &&
                string.Equals(Module, other.Module) &&
                string.Equals(ParameterSet, other.ParameterSet) &&
                string.Equals(Cartridge, other.Cartridge);
        }
    }
}
