/*
 * Carries the api object, parent page and transfer data for a new page.
 */
namespace Naked.Gui.Engine
{
    public class PageContext
    {
        public object Api { get; set; }
        public IGuiPage ParentPage { get; set; }
        public TransferData TransferData { get; set; }
    }
}
