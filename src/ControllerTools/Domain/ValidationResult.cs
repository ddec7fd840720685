namespace ControllerTools.Domain
{
    /// <summary>
    /// Instances of this class are used to encapsulate the results of a validaton
    /// operation that produces a warning.
    /// </summary>
    public class ValidationResult
    {
        /// <summary>
        /// Readonly, so a result's description cannot change after construction.
        /// </summary>
        private readonly string description;

        /// <summary>
        /// Gets a description of the action taken in validation.
        /// </summary>
        public string Description
        {
            get { return description; }
        }

        /// <summary>
        /// Initializes a new instance of ValidationResult with the appropriate
        /// description of the validation action taken.
        /// </summary>
        /// <param name="description">Description of the validation action taken.</param>
        public ValidationResult(string description)
        {
            this.description = description;
        }
    }
}
