/*
 * Marker type that Connect checks for; it has no settings of its own.
 */
namespace PrivaZo.ControllerTools.Communication
{
    public class J1939ConnectionParameters : ConnectionParameters
    {
        public J1939ConnectionParameters()
        {
        }
    }
}
