using System.Collections.Generic;

namespace PrivaZo.ControllerTools.Common.Parameters
{
    /// <summary>
    /// Catetories help the user (and developer) understand and classify the role and usage of
    /// controller parameters. Each controller has one or more parameter categories.
    /// </summary>
    public class ParameterCategory
    {
        /// <summary>
        /// Constructor empty
        /// </summary>
        public ParameterCategory()
        {
            this.Parameters = new List<ControllerParameterDescriptor>();
            Categories = new List<ParameterCategory>();
        }

        /// <summary>
        /// Constructor with parent and name
        /// </summary>
        /// <param name="parent">The directly containing category</param>
        /// <param name="name">Category name</param>
        public ParameterCategory(ParameterCategory parent, string name)
        {
            // The parent link is stored only here; the parent's Categories list is not updated.
            this.parent = parent;
            Name = name;
            // Lists start empty, so the registration walks never meet null collections.
            this.Parameters = new List<ControllerParameterDescriptor>();
            Categories = new List<ParameterCategory>();
        }

        /// <summary>
        /// Name accessor
        /// </summary>
        public string Name { get; set; }


        /// <summary>
        /// Collection of parameters within category
        /// </summary>
        public IList<ControllerParameterDescriptor> Parameters { get; private set; }

        /// <summary>
        /// Collection of categories within category
        /// </summary>
        public IList<ParameterCategory> Categories { get; private set; }

        private ParameterCategory parent;
    }
}
