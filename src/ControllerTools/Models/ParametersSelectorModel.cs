/*
 * Internal model holding the list of parameters offered for selection.
 */
using ControllerTools.Common.Parameters;
using System.Collections.Generic;

namespace ControllerTools.Models
{
    internal class ParametersSelectorModel
    {
        public IList<ControllerParameter> Parameters { get; set; }
    }
}
