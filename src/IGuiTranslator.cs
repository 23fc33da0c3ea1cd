/*
 * Maps page-scoped values to display text and applies widths to fields.
 */
namespace Naked.Gui.Engine
{
    public interface IGuiTranslator
    {
        string Translate(string pageId, string value);
        void ApplyWidth(string pageId, string value, GuiField field);
    }
}
