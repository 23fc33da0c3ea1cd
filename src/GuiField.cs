/*
 * Holds a field's caption and a width that translators may set.
 */
namespace Naked.Gui.Engine
{
    public class GuiField
    {
        public string Caption { get; set; }
        public int Width { get; set; }
    }
}
