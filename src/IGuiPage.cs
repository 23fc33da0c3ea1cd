/*
 * Defines the page surface that PageBuilder drives: identity, parent state, grids, buttons, inputs
 * and property fields, plus reads of the selected row and entered tool values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Naked.Gui.Engine
{
    public interface IGuiPage
    {
        void SetId(string pageId, string title);
        /// <summary>
        /// The splitter PageBuilder passes in returns an object's public getter values in
        /// reflection order.
        /// </summary>
        void SetUtils(Func<object, IReadOnlyList<object>> itemSplitter);
        void SetState(IGuiPage parent);
        void MakeOrUpdateGrid(IEnumerable itemsSource, Action onRowSelect);
        void MakeTopButton(string caption, Action onClick);
        void MakeToolButton(string toolId, string caption, Action onClick);
        void MakeToolInput(string toolId, string caption, Action onKeyEnter, Action onChange);
        object SelectedGridItem();
        object EnteredToolParam(string toolId);
        void Show(IGuiPage parent);
        void ShowMessageBox(string text);
        void MakePropertyField(GuiField field, string text);
    }
}
