/*
 * Tracks startup progress as status text plus the current step out of the total number of steps.
 */
namespace PrivaZo.ControllerTools.Models
{
    public class InitializationModel
    {
        public string CurrentStatus { get; set; }

        public int NumberOfSteps { get; set; }

        public int CurrentStep { get; set; }
    }
}
