/*
 * Validation outcome that carries only a description. The description is set once in the
 * constructor and is read-only afterwards.
 */
namespace PrivaZo.ControllerTools.Domain
{
    public class ValidationResult
    {
        private string description;
        public string Description { get { return description; } }
        public ValidationResult(string description)
        {
            this.description = description;
        }
    }
}
