#region Using

using System;

#endregion
// ReSharper disable CheckNamespace

namespace InterfaceAdapters.Annotations {
    #region Attributes

    /// <summary>
    /// Indicates that the marked class represents an itemscontrol
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class XamlItemsControlAttribute : Attribute {
    }

    /// <summary>
    /// Indicates that the marked property represents a binding for 
    /// the itemscontrol property bound
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class XamlItemBindingOfItemsControlAttribute : Attribute {        
    }

    /// <summary>
    /// Marks a method or property as an ASP data field; it carries no data and may only be applied
    /// to methods and properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class AspDataFieldAttribute : Attribute {
    }

    /// <summary>
    /// Plural counterpart of the data field marker, with the same targets and likewise no data of
    /// its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class AspDataFieldsAttribute : Attribute {
    }

    /// <summary>
    /// Indicates that the marked property is an ASP MVC method name
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AspMethodPropertyAttribute : Attribute {
    }

    /// <summary>
    /// Indicates that the marked property is an ASP MVC method name type
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AspTypePropertyAttribute : Attribute {
        /// <summary>
        /// The flag is fixed at construction, so every use of the attribute must state it
        /// explicitly.
        /// </summary>
        public AspTypePropertyAttribute(bool createConstructorReferences) {
            CreateConstructorReferences = createConstructorReferences;
        }

        /// <summary>
        /// The setter is private, so the value cannot be set as a named argument in the attribute
        /// usage.
        /// </summary>
        public bool CreateConstructorReferences { get; private set; }
    }

    /// <summary>
    /// Indicates that the marked method is a Razor rendering method
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RazorHelperCommonAttribute : Attribute {
    }

    /// <summary>
    /// Indicates that the marked property is a Razor layout property
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RazorLayoutAttribute : Attribute {
    }

    /// <summary>
    /// Indicates that the marked method is a Razor literal method
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RazorWriteLiteralMethodAttribute : Attribute {
    }

    /// <summary>
    /// Indicates that the marked method is a Razor writing method
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RazorWriteMethodAttribute : Attribute {
    }

    /// <summary>
    /// Indicates that the marked parameter is used in a Razor method
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class RazorWriteMethodParameterAttribute : Attribute {
    }

    #endregion
}
