/*
 * Test doubles that let tests check what the page builder asked for. RecordingPage stores each
 * call's arguments in public fields and collections instead of drawing anything. It keeps the
 * actions so a test can invoke them, and it hands back the Entered and Selected values a test sets
 * wherever the builder reads input or selection. KeyTranslator makes translated captions and
 * widths predictable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Naked.Gui.Engine;

namespace Naked.Gui.Tests
{
    /// <summary>
    /// Records what the builder makes and keeps its actions so that a test can press them.
    /// </summary>
    class RecordingPage : IGuiPage
    {
        public string Id;
        public string Title;
        public IGuiPage Parent;
        public IGuiPage ShownOver;
        public Func<object, IReadOnlyList<object>> Splitter;
        public IEnumerable GridItems;
        public Action RowSelect;
        public object Selected;
        /// <summary>
        /// Holds one entry per MakePropertyField call, in call order, with the width the field
        /// carried at that time.
        /// </summary>
        public readonly List<(string Caption, int Width, string Text)> Fields = new List<(string, int, string)>();
        /// <summary>
        /// Keyed by caption, so a second button with the same caption replaces the first.
        /// </summary>
        public readonly Dictionary<string, Action> TopButtons = new Dictionary<string, Action>();
        public readonly Dictionary<string, Action> ToolButtons = new Dictionary<string, Action>();
        /// <summary>
        /// Only the caption and enter action are kept; the change action is dropped.
        /// </summary>
        public readonly Dictionary<string, (string Caption, Action OnEnter)> ToolInputs = new Dictionary<string, (string, Action)>();
        public readonly Dictionary<string, object> Entered = new Dictionary<string, object>();
        public readonly List<string> Messages = new List<string>();

        public void SetId(string pageId, string title)
        {
            Id = pageId;
            Title = title;
        }

        public void SetUtils(Func<object, IReadOnlyList<object>> itemSplitter) => Splitter = itemSplitter;
        public void SetState(IGuiPage parent) => Parent = parent;

        public void MakeOrUpdateGrid(IEnumerable itemsSource, Action onRowSelect)
        {
            GridItems = itemsSource;
            RowSelect = onRowSelect;
        }

        public void MakeTopButton(string caption, Action onClick) => TopButtons[caption] = onClick;
        public void MakeToolButton(string toolId, string caption, Action onClick) => ToolButtons[toolId] = onClick;
        public void MakeToolInput(string toolId, string caption, Action onKeyEnter, Action onChange) => ToolInputs[toolId] = (caption, onKeyEnter);
        public object SelectedGridItem() => Selected;
        /// <summary>
        /// Missing ids return null, as when nothing was typed.
        /// </summary>
        public object EnteredToolParam(string toolId) => Entered.TryGetValue(toolId, out var value) ? value : null;
        public void Show(IGuiPage parent) => ShownOver = parent;
        public void ShowMessageBox(string text) => Messages.Add(text);
        public void MakePropertyField(GuiField field, string text) => Fields.Add((field.Caption, field.Width, text));
    }

    /// <summary>
    /// Captions are page id and key, widths the key's length, so tests see what was asked for.
    /// </summary>
    class KeyTranslator : IGuiTranslator
    {
        /// <summary>
        /// For page Shop and key Buy this gives Shop.Buy.
        /// </summary>
        public string Translate(string pageId, string value) => $"{pageId}.{value}";
        /// <summary>
        /// The width is the untranslated key's length, so key Buy gives width 3.
        /// </summary>
        public void ApplyWidth(string pageId, string value, GuiField field) => field.Width = value.Length;
    }
}
