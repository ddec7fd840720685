/*
 * Tests whether an Intel HEX record is a data record (type 0) whose payload bytes all equal 0xFF.
 */
using LibGIS.Net;

namespace PrivaZo.ControllerTools.Communication
{
    public static class HexRecordExtensions
    {
        public static bool IsEmptyDataRecord(this IntelHexStructure record)
        {
            if (record.type != 0)
            {
                return false;
            }

            bool result = true;
            // A data record with dataLen of zero runs no iterations and therefore counts as empty.
            for (int i=0; i< record.dataLen; i++)
            {
                if (record.data[i] != 0xFF)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
    }
}
