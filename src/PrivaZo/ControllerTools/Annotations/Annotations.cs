using System;

namespace PrivaZo.ControllerTools.Annotations
{
    /// <summary>
    /// Marks a parameter whose argument is used only during the call, so a deferred enumerable or
    /// delegate passed here is not kept for later use.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that the function, delegate, or property is a pure function or has
    /// no visible side-effects other than the function result.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class PureAttribute : Attribute
    {
        /// <summary>
        /// Carries no data; its presence on a method is the whole signal, so the constructor takes
        /// no arguments.
        /// </summary>
        public PureAttribute() { }
    }

    // ReSharper disable InconsistentNaming

    /// <summary>
    /// Base class for attributes marking source code entities with path to _some file_
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Parameter |
        AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PathReferenceAttribute : Attribute
    {
        /// <summary>
        /// Protected so only the sealed path-marking attributes below derive from it; it is never
        /// applied directly.
        /// </summary>
        protected PathReferenceAttribute()
        {
        }
    }

    /// <summary>
    /// When placed on member with <see cref="T:System.String" /> type,
    /// ASP.NET MVC area master location format is assumed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaMasterLocationFormatAttribute : Attribute
    {
        /// <summary>
        /// The format string is accepted and discarded; the attribute's effect comes from being
        /// applied to the assembly with that argument.
        /// </summary>
        public AspMvcAreaMasterLocationFormatAttribute(string format)
        {
        }
    }

    /// <summary>
    /// When placed on member with <see cref="T:System.String" /> type,
    /// ASP.NET MVC area partial view location format is assumed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaPartialViewLocationFormatAttribute : Attribute
    {
        /// <summary>
        /// Like the other location-format attributes, the argument is not stored and AllowMultiple
        /// permits several formats per assembly.
        /// </summary>
        public AspMvcAreaPartialViewLocationFormatAttribute(string format)
        {
        }
    }

    /// <summary>
    /// When placed on member with <see cref="T:System.String" /> type,
    /// ASP.NET MVC area view location format is assumed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcAreaViewLocationFormatAttribute : Attribute
    {
        /// <summary>
        /// The argument is not stored; only its presence in the assembly metadata matters.
        /// </summary>
        public AspMvcAreaViewLocationFormatAttribute(string format)
        {
        }
    }

    /// <summary>
    /// When placed on member with <see cref="T:System.String" /> type,
    /// ASP.NET MVC master location format is assumed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcMasterLocationFormatAttribute : Attribute
    {
        /// <summary>
        /// The argument is not stored; several instances may be applied to one assembly.
        /// </summary>
        public AspMvcMasterLocationFormatAttribute(string format)
        {
        }
    }

    /// <summary>
    /// When placed on member with <see cref="T:System.String" /> type,
    /// ASP.NET MVC partial view location format is assumed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcPartialViewLocationFormatAttribute : Attribute
    {
        /// <summary>
        /// The argument is not stored; several instances may be applied to one assembly.
        /// </summary>
        public AspMvcPartialViewLocationFormatAttribute(string format)
        {
        }
    }

    /// <summary>
    /// When placed on member with <see cref="T:System.String" /> type,
    /// ASP.NET MVC view location format is assumed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class AspMvcViewLocationFormatAttribute : Attribute
    {
        /// <summary>
        /// The argument is not stored; several instances may be applied to one assembly.
        /// </summary>
        public AspMvcViewLocationFormatAttribute(string format)
        {
        }
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that the marked parameter is an MVC master.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcMasterAttribute : Attribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that the marked parameter is an MVC model type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that the marked element is an MVC partial view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
    {
    }

    /// <summary>
    /// Applies to a method or a whole class; like the other attributes here it holds no state.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public sealed class AspMvcSupressViewErrorAttribute : Attribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that the marked parameter is an MVC display template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcDisplayTemplateAttribute : Attribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that the marked parameter is an MVC editor template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that the marked parameter is an MVC template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcTemplateAttribute : Attribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that the marked element is an MVC view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public sealed class AspMvcViewAttribute : PathReferenceAttribute
    {
    }

    /// <summary>
    /// ASP.NET MVC attribute. When applied to a parameter of an attributed MVC action, indicates that this parameter is an MVC action name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class AspMvcActionSelectorAttribute : Attribute
    {
    }

    /// <summary>
    /// Applies to methods and parameters and is inherited by overrides.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
    public sealed class RazorSectionAttribute : Attribute
    {
    }
}
