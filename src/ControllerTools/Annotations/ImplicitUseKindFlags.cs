/*
 * Two bit-flag enums describing implicit use kinds and targets. Each Default is a member name or
 * union of the single bits.
 */
using System;
namespace ControllerTools.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default is Access | Assign | InstantiatedWithFixedConstructorSignature, that is 1 | 2 |
        /// 4 = 7.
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
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members
    }
}
