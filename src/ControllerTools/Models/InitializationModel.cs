/*
 * Startup progress state: a status text plus current and total step counts.
 */
using System;

namespace ControllerTools.Models
{
    public class InitializationModel
    {
        public String CurrentStatus { get; set; }
        public int NumberOfSteps { get; set; }
        public int CurrentStep { get; set; }
    }
}
