/*
 * Enums for code-annotation attributes. In the [Flags] enums, the composite members are bitwise
 * unions of the others.
 */
using System;

// Resharper disable InconsistentNaming

namespace InterfaceAdapters.Annotations
{
    [Flags]
    public enum CollectionAccessType
    {
        None = 0, 
        Read = 1, 
        ModifyExistingContent = 2, 
        /// <summary>
        /// Equals 6, so it includes the ModifyExistingContent bit (2) plus 4.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }

    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Equals 1 | 2 | 4 = 7; it does not include InstantiatedNoFixedConstructorSignature (8).
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8,
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Equals Itself (1), so by default Members is not included.
        /// </summary>
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members
    }
}
