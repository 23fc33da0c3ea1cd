using System;
using System.Collections.Generic;
using System.Linq;
using Naked.Gui.Engine;
using Xunit;

namespace Naked.Gui.Tests
{
    public class Order
    {
        public Order(string product, int count)
        {
            Product = product;
            Count = count;
        }

        public string Product { get; }
        public int Count { get; }
        public Order Repeat() => new Order(Product, Count);
        public Order Cancel() => null;
    }

    /// <summary>
    /// Declares its collection method before OnRowSelect; public fields make no widgets.
    /// </summary>
    public class Shop
    {
        public readonly List<Order> Stock = new List<Order> { new Order("tea", 2), new Order("jam", 1) };
        public readonly List<object> SelectedRows = new List<object>();
        public object[] OrdersArgs;
        public bool Cleared;

        public string Name => "Corner";
        public string Owner => null;

        public IEnumerable<Order> Orders(string product, int count)
        {
            OrdersArgs = new object[] { product, count };
            return Stock.Where(o => product == null || o.Product == product);
        }

        public void OnRowSelect(object item) => SelectedRows.Add(item);
        public List<Order> History() => Stock;
        public Order Last() => Stock.Last();
        public Order Buy(string product, int count) => new Order(product, count);
        public Order Wrap(bool gift) => new Order("wrap", gift ? 1 : 0);
        public void Clear() => Cleared = true;
    }

    public class PageBuilderTests
    {
        private readonly Shop _shop = new Shop();
        /// <summary>
        /// Each context passed to the factory, paired with the page built from it.
        /// </summary>
        private readonly List<(PageContext Context, RecordingPage Page)> _opened = new List<(PageContext, RecordingPage)>();

        /// <summary>
        /// Builds a page the way a caller does, with a factory that builds each page it is asked for.
        /// </summary>
        private RecordingPage Open(object api, TransferData transfer = null, IGuiPage parent = null)
        {
            var page = new RecordingPage();
            // The nested Open runs before Add, so pages opened while building a result are
            // recorded ahead of it.
            new PageBuilder().Make(api, transfer, page, parent, context => _opened.Add((context, Open(context.Api, context.TransferData, context.ParentPage))), new KeyTranslator());
            return page;
        }

        [Fact]
        public void Page_HasTranslatedTitleParentAndAFieldPerGetter()
        {
            var parent = new RecordingPage();
            var page = Open(_shop, parent: parent);

            Assert.Equal(("Shop", "Shop.Shop"), (page.Id, page.Title));
            Assert.Same(parent, page.Parent);
            // Only getters become fields, not public fields. Widths are key lengths ("Name" 4,
            // "Owner" 5), and a null value shows as "".
            Assert.Equal(new[] { ("Shop.Name", 4, "Corner"), ("Shop.Owner", 5, "") }, page.Fields);
        }

        [Fact]
        public void Grid_ComesOnlyFromIEnumerableMethodAndSplitsItemsByGetters()
        {
            var page = Open(_shop);

            // On the first build the collection method gets null and 0, the defaults of its
            // parameters.
            Assert.Equal(new object[] { null, 0 }, _shop.OrdersArgs);
            Assert.Equal(_shop.Stock, page.GridItems);
            Assert.Equal(new object[] { "tea", 2 }, page.Splitter(_shop.Stock[0]));
            // History returns List<Order>, not IEnumerable<Order>, so it becomes a button rather
            // than the grid.
            Assert.Contains("Shop.History", page.TopButtons.Keys);
        }

        [Fact]
        public void RowButton_RunsOnSelectedRowAndOpensItsResult()
        {
            var page = Open(_shop);

            page.Selected = _shop.Stock[1];
            // Methods of the row type appear on the Shop page, captioned with the Shop page id.
            page.TopButtons["Shop.Repeat"]();
            var (context, order) = Assert.Single(_opened);
            Assert.Same(page, context.ParentPage);
            Assert.Same(page, order.Parent);
            // Widths come from "Product" (7) and "Count" (5). The count is jam's 1.
            Assert.Equal(new[] { ("Order.Product", 7, "jam"), ("Order.Count", 5, "1") }, order.Fields);

            // Cancel returns null, so no page opens; the Single below depends on that.
            page.TopButtons["Shop.Cancel"]();
            page.Selected = null;
            page.TopButtons["Shop.Repeat"]();
            Assert.Single(_opened);
            // The message text is not passed through the translator.
            Assert.Equal(new[] { "Item not selected." }, page.Messages);
        }

        [Fact]
        public void RowSelect_CallsOnRowSelectDeclaredAfterTheGrid()
        {
            var page = Open(_shop);

            page.Selected = _shop.Stock[1];
            page.RowSelect();

            Assert.Equal(new object[] { _shop.Stock[1] }, _shop.SelectedRows);
            // OnRowSelect is taken as the grid's row handler, so it makes no button.
            Assert.DoesNotContain("Shop.OnRowSelect", page.TopButtons.Keys);
        }

        [Fact]
        public void TopButton_RunsMethodAndOpensItsResultButNoneForVoid()
        {
            var page = Open(_shop);

            page.TopButtons["Shop.Last"]();
            page.TopButtons["Shop.Clear"]();

            var (context, order) = Assert.Single(_opened);
            // The returned object becomes the Api of the page opened for it.
            Assert.Same(_shop.Stock[1], context.Api);
            Assert.Equal("Order", order.Id);
            Assert.True(_shop.Cleared);
        }

        [Fact]
        public void ToolInputs_PassEnteredValuesAtPressTimeAndShowUnreadableOnes()
        {
            var page = Open(_shop);

            Assert.Equal(("Shop.product", "Shop.count"), (page.ToolInputs["Buy_0"].Caption, page.ToolInputs["Buy_1"].Caption));
            page.Entered["Buy_0"] = "tea";
            page.Entered["Buy_1"] = "3";
            page.ToolButtons["Buy"]();
            page.Entered["Buy_1"] = "5";
            // Enter on any of Buy's inputs presses Buy, reading the inputs at that moment, so the
            // count is 5.
            page.ToolInputs["Buy_0"].OnEnter();

            Assert.Equal(new[] { "3", "5" }, _opened.Select(o => o.Page.Fields[1].Text));
            Assert.Equal("tea", _opened[1].Page.Fields[0].Text);
            // "many" cannot be read as an int and 99999999999 overflows one. Each gives a message
            // and opens no page.
            page.Entered["Buy_1"] = "many";
            page.ToolButtons["Buy"]();
            page.Entered["Buy_1"] = "99999999999";
            page.ToolButtons["Buy"]();
            Assert.Equal(2, page.Messages.Count);
            Assert.Equal(2, _opened.Count);

            // A parameter type with no input passes its default.
            page.ToolButtons["Wrap"]();
            // A bool parameter gets no input, so Wrap receives false and the count is 0.
            Assert.Equal(("wrap", "0"), (_opened[2].Page.Fields[0].Text, _opened[2].Page.Fields[1].Text));
        }

        [Fact]
        public void CollectionInputs_ReopenSameApiWithTheValues()
        {
            var page = Open(_shop);

            page.Entered["Orders_0"] = "jam";
            page.Entered["Orders_1"] = "1";
            page.ToolButtons["Orders"]();

            var (context, reopened) = Assert.Single(_opened);
            Assert.Same(_shop, context.Api);
            // The entered "1" arrives as int 1.
            Assert.Equal(new object[] { "jam", 1 }, context.TransferData.ParamList);
            Assert.Equal(new[] { _shop.Stock[1] }, reopened.GridItems);
        }

        [Fact]
        public void Show_ShowsThePageOverItsParent()
        {
            var page = new RecordingPage();
            var parent = new RecordingPage();
            var builder = new PageBuilder();
            // A factory that does nothing, since this test only checks Show.
            builder.Make(_shop, null, page, parent, context => { }, new KeyTranslator());

            builder.Show(parent);

            Assert.Same(parent, page.ShownOver);
        }
    }
}
