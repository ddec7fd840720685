using System;

namespace PrivaZo.ControllerTools.Common
{
    /// <summary>
    /// A class for parsing user-inputted numeric data.
    /// </summary>
    public class NumericStringParser
    {
        /// <summary>
        /// Gets numeric data from a string.
        /// </summary>
        /// <param name="toParse">The string to parse the numeric data from.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public static ParseMetadata GetNumericParseInfo(string toParse)
        {
            // The result is only split into radix and digits; range and digit validity are checked
            // later by Parse, so "0xZZ" passes this step unchanged.
            var retVal = new ParseMetadata();
            try
            {
                // Remove any whitespace:
                string testText = toParse.Trim();
                // Determine radix and strip radix prefix if applicable.
                string radixPrefix = testText.Length >= 2 ? testText.Substring(0, 2) : null;
                // Short input such as "7" has no two-character prefix, so radixPrefix is null and
                // falls to the decimal default.
                switch (radixPrefix)
                {
                    // "0h" is accepted as a hex prefix alongside "0x", so "0h1F" and "0x1F" both
                    // give radix 16 with digits "1F".
                    case "0h":
                    case "0H":
                    case "0x":
                    case "0X":
                        retVal.Radix = 16;
                        retVal.DigitsToParse = testText.Substring(2);
                        // Strip out visual separators, if any:
                        retVal.DigitsToParse = retVal.DigitsToParse.Replace("_", "");
                        break;
                    // Underscores are stripped only for hex and binary; "1_000" in decimal keeps
                    // the underscore and later fails to parse.
                    case "0b":
                    case "0B":
                        retVal.Radix = 2;
                        retVal.DigitsToParse = testText.Substring(2);
                        // Strip out visual separators, if any:
                        retVal.DigitsToParse = retVal.DigitsToParse.Replace("_", "");
                        break;
                    default:
                        // Decimal text keeps any leading minus sign, which is how signed decimal
                        // values such as "-5" reach Convert.
                        retVal.Radix = 10;
                        retVal.DigitsToParse = testText;
                        break;
                }
            }
            catch (Exception ex) when (ex is ArgumentOutOfRangeException || ex is ArgumentException ||
                                       ex is FormatException || ex is OverflowException)
            {
                // A null toParse throws NullReferenceException at Trim, which is not in the filter
                // and so escapes unwrapped.
                throw new ArgumentException("Failed parsing input: '" + toParse + "'", ex);
            }

            return retVal;
        }

        /// <summary>
        /// Parses the specified input.
        /// </summary>
        /// <param name="toParse">To parse.</param>
        /// <param name="bitWidth">Width of the bit.</param>
        /// <param name="signed">if set to <c>true</c> [signed].</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public static object Parse(string toParse, int bitWidth, bool signed)
        {
            object retVal;
            // Called outside the try, so its ArgumentException is not wrapped a second time.
            ParseMetadata metadata = GetNumericParseInfo(toParse);
            try
            {
                if (signed)
                {
                    switch (bitWidth)
                    {
                        case 8:
                            // For radix 16 and 2, Convert reads the digits as two's complement at
                            // this width, so "0xFF" gives -1 here rather than overflowing.
                            retVal = Convert.ToSByte(metadata.DigitsToParse, metadata.Radix);
                            break;
                        case 16:
                            retVal = Convert.ToInt16(metadata.DigitsToParse, metadata.Radix);
                            break;
                        case 32:
                            retVal = Convert.ToInt32(metadata.DigitsToParse, metadata.Radix);
                            break;
                        case 64:
                            retVal = Convert.ToInt64(metadata.DigitsToParse, metadata.Radix);
                            break;
                        default:
                            // Only 8, 16, 32 and 64 are accepted; this message is itself wrapped
                            // by the catch below as the inner exception.
                            throw new ArgumentException("Unknown bit width '" + bitWidth + "'");
                    }
                }
                else
                {
                    switch (bitWidth)
                    {
                        case 8:
                            // Unsigned decimal input with a minus sign, such as "-1", is rejected
                            // with OverflowException and reported as ArgumentException.
                            retVal = Convert.ToByte(metadata.DigitsToParse, metadata.Radix);
                            break;
                        case 16:
                            retVal = Convert.ToUInt16(metadata.DigitsToParse, metadata.Radix);
                            break;
                        case 32:
                            retVal = Convert.ToUInt32(metadata.DigitsToParse, metadata.Radix);
                            break;
                        case 64:
                            retVal = Convert.ToUInt64(metadata.DigitsToParse, metadata.Radix);
                            break;
                        default:
                            throw new ArgumentException("Unknown bit width '" + bitWidth + "'");
                    }
                }
            }
            catch (Exception ex) when (ex is ArgumentOutOfRangeException || ex is ArgumentException ||
                                       ex is FormatException || ex is OverflowException)
            {
                // Callers always see ArgumentException for bad text, width or range, with the
                // original cause kept as InnerException.
                throw new ArgumentException("Failed parsing input: '" + toParse + "'", ex);
            }

            // The boxed type matches the width and sign requested, so callers must unbox to that
            // exact type.
            return retVal;
        }

        /// <summary>
        /// Contains metadata related to parsing string input as a numeric value.
        /// </summary>
        public class ParseMetadata
        {
            /// <summary>
            /// Indicates the radix (base) of the parsed data.
            /// </summary>
            public int Radix;

            /// <summary>
            /// Indicates the string to parse.
            /// </summary>
            public string DigitsToParse;
        }
    }
}
