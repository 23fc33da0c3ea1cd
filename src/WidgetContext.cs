/*
 * Bundles what a widget factory needs for one method parameter; Translate scopes every lookup to
 * the page id, so one parameter name can differ per page.
 */
using System;

namespace Naked.Gui.Engine
{
    class WidgetContext
    {
        public WidgetGroup WidgetGroup { get; set; }
        public string ParameterName { get; set; }
        public Type ParameterType { get; set; }
        public string ParameterId { get; set; }
        public string PageId { get; set; }
        public IGuiTranslator Translator { get; set; }
        public string Translate(string value) => Translator.Translate(PageId, value);
    }
}
