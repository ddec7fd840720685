/*
 * Declares an empty public class in the MVP_Trial views namespace, with no members.
 */
using PrivaZo.ControllerTools.Models;
using WinFormsMvp;

namespace MVP_Trial.Views
{
    public class IReprogrammingView
    {
    }
}
