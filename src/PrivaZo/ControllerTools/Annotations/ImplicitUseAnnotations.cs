/*
 * Defines an attribute that marks methods raising property-change notifications, plus two [Flags]
 * enums describing implicit use of code. Their values are bit flags and can be combined with
 * bitwise OR.
 */
using System;

namespace PrivaZo.ControllerTools.Annotations
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field,
        AllowMultiple = true)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
        public NotifyPropertyChangedInvocatorAttribute() { }

        /// <summary>
        /// The optional parameter name is kept in ParameterName; the parameterless constructor
        /// leaves it null.
        /// </summary>
        public NotifyPropertyChangedInvocatorAttribute(string parameterName) { ParameterName = parameterName; }

        public string ParameterName { get; private set; }
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default is an alias for Itself (1), and WithMembers combines both bits to give 3.
        /// </summary>
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines Access, Assign and InstantiatedWithFixedConstructorSignature, which is
        /// 1 | 2 | 4 = 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }
}
