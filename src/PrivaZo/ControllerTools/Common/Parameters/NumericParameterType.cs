/*
 * Sixteen numeric encodings: unsigned then signed integers of 8 to 64 bits, then unsigned and
 * signed fixed variants of the same widths.
 */
namespace PrivaZo.ControllerTools.Common.Parameters
{
    public enum NumericParameterType
    {
        Unsigned8Bit,
        Unsigned16Bit,
        Unsigned32Bit,
        Unsigned64Bit,
        Signed8Bit,
        Signed16Bit,
        Signed32Bit,
        Signed64Bit,
        UnsignedFixed8Bit,
        UnsignedFixed16Bit,
        UnsignedFixed32Bit,
        UnsignedFixed64Bit,
        SignedFixed8Bit,
        SignedFixed16Bit,
        SignedFixed32Bit,
        SignedFixed64Bit
    };
}
