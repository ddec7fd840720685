/*
 * Declares a registry of controller parameters: descriptors are registered singly, by category or
 * by category list, and parameters are fetched by descriptor, numeric id, or all together.
 */
using System.Collections.Generic;

namespace PrivaZo.ControllerTools.Common.Parameters
{
    public interface IParameterStoreService
    {
        void Register(IList<ParameterCategory> categories);
        void Register(ControllerParameterDescriptor descriptor);
        void Register(ParameterCategory category);

        ControllerParameter Get(ControllerParameterDescriptor descriptor);
        ControllerParameter Get(uint id);
        IList<ControllerParameter> GetAll();
    }
}
