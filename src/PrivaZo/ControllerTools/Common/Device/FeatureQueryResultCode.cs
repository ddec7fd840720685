/*
 * Answers to a feature query: not supported, supported or unknown.
 */
namespace PrivaZo.ControllerTools.Common.Device
{
    public enum FeatureQueryResultCode
    {
        NotSupported = 0x00,
        Supported = 0x01,
        Unknown = 0x02,
    }
}
