/*
 * Base class for one live data reading, keyed by parameter id; each subclass supplies its own
 * display text.
 */
namespace PrivaZo.ControllerTools.Models
{
    public abstract class LiveDataPointResult
    {
        public uint ParameterId { get; set; }

        public abstract string FormatForDisplay();
    }
}
