/*
 * Declares an empty public class with no members or behavior.
 */
namespace Naked.Gui
{
    public class Class1
    {
    }
}
