/*
 * Model holding the single string parameter edited by its view.
 */
using ControllerTools.Common.Parameters;

namespace ControllerTools.Models
{
    public class EditStringParameterModel
    {
        public StringParameter Parameter { get; set; }
    }
}
