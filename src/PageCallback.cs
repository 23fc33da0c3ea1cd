/*
 * Delegate called with the context of a page to open.
 */
namespace Naked.Gui.Engine
{
    public delegate void PageCallback(PageContext context);
}
