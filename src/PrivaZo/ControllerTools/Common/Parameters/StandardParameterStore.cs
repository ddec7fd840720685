using System.Collections.Generic;
using System.Linq;
using NLog;

namespace PrivaZo.ControllerTools.Common.Parameters
{
    /// <inheritdoc />
    /// <summary>
    /// Standard (generic) implementation of Parameter Store
    /// </summary>
    public class StandardParameterStore : IParameterStoreService
    {
        private static readonly Logger Log = LogManager.GetLogger("StandardParameterStore");

        private IList<ControllerParameter> _parameters;

        /// <inheritdoc />
        public StandardParameterStore()
        {
            _parameters = new List<ControllerParameter>();
        }


        /// <inheritdoc />
        /// <summary>
        /// Registers descriptors (and creates instances of parameters) for the collection provided.  This is
        /// especially useful when initializing a device type (i.e. controller) as you can have a complete list of
        /// possible parameters in a collection to build into a database
        /// </summary>
        /// <param name="categories">The collection to register</param>
        public void Register(IList<ParameterCategory> categories)
        {
            Log.Debug("Register(categories)");
            // Subcategories are walked recursively, so every nested descriptor gets an instance.
            foreach (var category in categories)
            {
                foreach (var descriptor in category.Parameters)
                {
                    Register(descriptor);
                }

                foreach (var subCategory in category.Categories)
                {
                    Register(subCategory);
                }
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Registers an entire category 
        /// </summary>
        /// <param name="category">The collection to register</param>

        public void Register(ParameterCategory category)
        {
            foreach (var parameter in category.Parameters)
            {
                Register(parameter);
            }

            foreach (var subCategory in category.Categories)
            {
                Register(subCategory);
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Registers a parameter descriptor, adding it to the list
        /// </summary>
        /// <param name="descriptor">The descriptor to register</param>

        public void Register(ControllerParameterDescriptor descriptor)
        {
            // Duplicates are not checked; registering a descriptor twice adds two instances, and
            // Get returns the first.
            Log.Debug("Registering parameter {0} - {1}", descriptor.Id, descriptor.Name);
            // An enumeration descriptor with no options or no base type throws here and stops the
            // whole registration.
            var parameter = descriptor.CreateStoreInstance();
            if (parameter != null)
            {
                _parameters.Add(parameter);
                return;
            }
            Log.Error("descriptor.CreateStoreInstance failed for parameter {0}", descriptor.Id);
        }

        /// <inheritdoc />
        /// <summary>
        /// Retrieves an instance of a parameter based on the descriptor provided
        /// </summary>
        /// <param name="descriptor">The descriptor sought</param>
        /// <returns>The parameter if located, or null</returns>
        public ControllerParameter Get(ControllerParameterDescriptor descriptor)
        {
            // Default Equals compares references, so only the same descriptor object matches.
            return _parameters.FirstOrDefault(p => p.Descriptor.Equals(descriptor));
        }

        /// <inheritdoc />
        /// <summary>
        /// Retrieves an instance of a parameter based on the parameters 
        /// </summary>
        /// <param name="id">The identifier of the parameter to retrieve</param>
        /// <returns>The ControllerParameter instance, or null</returns>
        public ControllerParameter Get(uint id)
        {
            return _parameters.FirstOrDefault(p => p.Descriptor.Id == id);
        }

        /// <inheritdoc />
        /// <summary>
        /// Returns a collection of all parameters which have been registered
        /// </summary>
        /// <returns>A list of controller parameters</returns>
        public IList<ControllerParameter> GetAll()
        {
            // Returns the live list; changes made by callers change the store.
            return _parameters;
        }
    }
}
