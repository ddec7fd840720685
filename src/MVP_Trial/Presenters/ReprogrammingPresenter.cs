/*
 * Declares a presenter class whose only member is an empty parameterless constructor.
 */
namespace MVP_Trial.Presenters
{
    public class ReprogrammingPresenter
    {
        public ReprogrammingPresenter()
        {
        }
    }
}
