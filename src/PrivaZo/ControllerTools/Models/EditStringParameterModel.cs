/*
 * Holds the string parameter being edited by the string editor view.
 */
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Models
{
    public class EditStringParameterModel
    {
        public StringParameter Parameter { get; set; }
    }
}
