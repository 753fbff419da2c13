using System;

namespace ZalneVan
{
    /// <summary>
    /// Equality covers only the part numbers and module descriptions, not the address, name or
    /// bootloader state.
    /// </summary>
    public interface IPumpIdentity : IEquatable<IPumpIdentity>
    {
        byte Address { get; set; }

        string Name { get; set; }

        /// <summary>
        /// Control PCA part number
        /// </summary>
        string ControlPca { get; }

        /// <summary>
        /// Power PCA part number
        /// </summary>
        string PowerPca { get; }

        /// <summary>
        /// Gets the bootloader module (variant of pump software) full description
        /// </summary>
        string Bootloader { get; set; }

        /// <summary>
        /// Gets the application module (variant of pump software) full description
        /// </summary>
        string Application { get; set; }

        /// <summary>
        /// Gets the module (variant of pump software) full description
        /// </summary>
        string Module { get; set; }

        /// <summary>
        /// Gets the module full parameter set description
        /// </summary>
        string ParameterSet { get; set; }

        /// <summary>
        /// Filter or exhaust cartridge part number
        /// </summary>
        string Cartridge { get; set; }

        /// <summary>
        /// Indicates that the device is in bootloader application (useful for firmware updates)
        /// </summary>
        bool InBootloader { get; set; }

        /// <summary>
        /// Describes the kind of device this is
        /// </summary>
        Family Family { get; }

        /// <summary>
        /// Provides information about the identified pump
        /// </summary>
        string ToString();
    }
}
