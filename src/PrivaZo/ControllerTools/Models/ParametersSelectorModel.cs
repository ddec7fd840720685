/*
 * Internal model holding the parameter list for a parameter selector.
 */
using System.Collections.Generic;
using PrivaZo.ControllerTools.Common.Parameters;

namespace PrivaZo.ControllerTools.Models
{
    class ParametersSelectorModel
    {
        public IList<ControllerParameter> Parameters { get; set; }
    }
}
