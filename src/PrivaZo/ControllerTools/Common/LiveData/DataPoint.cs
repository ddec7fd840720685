/*
 * A live data value identified by a numeric id, with a display name.
 */
namespace PrivaZo.ControllerTools.Common.LiveData
{
    public class DataPoint
    {
        public uint Id { get; set; }

        public string Name { get; set; }
    }
}
