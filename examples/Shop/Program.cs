/*
 * Runs a small shop model through the page builder on a console surface. Shop supplies a product
 * list with a name filter, a purchase method, a row-select handler and an owner. Open builds a
 * ConsolePage for any PageContext and passes itself along, so pages opened from a page go through
 * the same path. Main then plays a script as a user would: it puts values in Entered, presses
 * stored actions by id and sets the selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Naked.Gui.Engine;

namespace Naked.Gui.Examples
{
    public class Product
    {
        public Product(string name, int price)
        {
            Name = name;
            Price = price;
        }

        public string Name { get; }
        public int Price { get; }
        /// <summary>
        /// Makes a fresh order for one unit of this product, keeping only its name.
        /// </summary>
        public Order Reorder() => new Order(Name, 1);
    }

    public class Order
    {
        public Order(string product, int count)
        {
            Product = product;
            Count = count;
        }

        public string Product { get; }
        public int Count { get; }
    }

    public class Shop
    {
        /// <summary>
        /// Fixed catalogue in the order tea, jam, tea cake; Products keeps this order when
        /// filtering.
        /// </summary>
        private readonly Product[] _products = { new Product("tea", 3), new Product("jam", 4), new Product("tea cake", 2) };

        public string Owner => "Ann";
        /// <summary>
        /// A null name returns every product. Otherwise the match is an ordinal, case-sensitive
        /// substring test, so "tea" yields tea and tea cake but not jam.
        /// </summary>
        public IEnumerable<Product> Products(string name) => _products.Where(p => name == null || p.Name.Contains(name));
        public Order Buy(string product, int count) => new Order(product, count);
        /// <summary>
        /// Assumes the item is a Product; any other item throws on the cast.
        /// </summary>
        public void OnRowSelect(object item) => Console.WriteLine($"  selected {((Product)item).Name}");
    }

    /// <summary>
    /// A console surface: prints each part as it is made and keeps the actions for Main to press.
    /// </summary>
    class ConsolePage : IGuiPage
    {
        /// <summary>
        /// Set by SetUtils and used by MakeOrUpdateGrid to print a row's cells, so SetUtils has to
        /// be called before any grid is made.
        /// </summary>
        private Func<object, IReadOnlyList<object>> _splitter;
        public readonly Dictionary<string, Action> Actions = new Dictionary<string, Action>();
        public readonly Dictionary<string, object> Entered = new Dictionary<string, object>();
        /// <summary>
        /// Rows are only appended, never cleared, so a later listing adds rows after the earlier
        /// ones and leaves their indexes unchanged.
        /// </summary>
        public readonly List<object> Rows = new List<object>();
        public Action RowSelect;
        public object Selected;

        public void SetId(string pageId, string title) => Console.WriteLine($"== page {title}");
        public void SetUtils(Func<object, IReadOnlyList<object>> itemSplitter) => _splitter = itemSplitter;
        public void SetState(IGuiPage parent) { }

        public void MakeOrUpdateGrid(IEnumerable itemsSource, Action onRowSelect)
        {
            RowSelect = onRowSelect;
            foreach (var item in itemsSource)
            {
                Rows.Add(item);
                Console.WriteLine($"  row: {string.Join(" | ", _splitter(item))}");
            }
        }

        public void MakeTopButton(string caption, Action onClick) => Make("top button", caption, caption, onClick);
        public void MakeToolButton(string toolId, string caption, Action onClick) => Make("tool button", toolId, caption, onClick);
        /// <summary>
        /// Only the enter action is kept and the change action is dropped, so an input here acts
        /// only when its stored action is pressed.
        /// </summary>
        public void MakeToolInput(string toolId, string caption, Action onKeyEnter, Action onChange) => Make("tool input", toolId, caption, onKeyEnter);
        public object SelectedGridItem() => Selected;
        public object EnteredToolParam(string toolId) => Entered.TryGetValue(toolId, out var value) ? value : null;
        public void Show(IGuiPage parent) => Console.WriteLine("  (shown)");
        public void ShowMessageBox(string text) => Console.WriteLine($"  message: {text}");
        public void MakePropertyField(GuiField field, string text) => Console.WriteLine($"  {field.Caption}: {text}");

        /// <summary>
        /// Prints the part and stores its action under id, replacing any earlier action with the
        /// same id; top buttons use their caption as the id.
        /// </summary>
        private void Make(string kind, string id, string caption, Action action)
        {
            Console.WriteLine($"  {kind}: {caption}");
            Actions[id] = action;
        }
    }

    class KeyTranslator : IGuiTranslator
    {
        public string Translate(string pageId, string value) => value;
        public void ApplyWidth(string pageId, string value, GuiField field) { }
    }

    static class Program
    {
        private static readonly List<ConsolePage> Pages = new List<ConsolePage>();

        /// <summary>
        /// The page is added to Pages before building, so the first page opened lands at index 0
        /// and any page opened from it comes after.
        /// </summary>
        private static void Open(PageContext context)
        {
            var page = new ConsolePage();
            Pages.Add(page);
            var builder = new PageBuilder();
            // Passing Open as the opener lets an action that opens another page build it the same
            // way.
            builder.Make(context.Api, context.TransferData, page, context.ParentPage, Open, new KeyTranslator());
            builder.Show(context.ParentPage);
        }

        static void Main()
        {
            Open(new PageContext { Api = new Shop() });
            var shop = Pages[0];

            Console.WriteLine("> filter by \"tea\"");
            // Inputs are filled under the ids this script presses them by, and values go in as
            // text, as typed input would.
            shop.Entered["Products_0"] = "tea";
            shop.Actions["Products"]();

            Console.WriteLine("> buy 2 jam");
            shop.Entered["Buy_0"] = "jam";
            shop.Entered["Buy_1"] = "2";
            shop.Actions["Buy"]();

            Console.WriteLine("> select jam and reorder it");
            // Index 1 is jam only if the first listing was the full catalogue, because the
            // filtered rows were appended after it.
            shop.Selected = shop.Rows[1];
            shop.RowSelect();
            shop.Actions["Reorder"]();

            Console.WriteLine("> reorder with no row selected");
            // Clearing the selection makes SelectedGridItem return null before Reorder is pressed.
            shop.Selected = null;
            shop.Actions["Reorder"]();
        }
    }
}
