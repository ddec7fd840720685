/*
 * Kinds of parameter; string and struct descriptors pass String and Struct.
 */
namespace PrivaZo.ControllerTools.Common.Parameters
{
    public enum ParameterType
    {
        Numeric,
        String,
        Boolean,
        Enumeration,
        Struct
    };
}
