/*
 * Builds a page from any api object by reflecting over the public instance methods declared on its
 * own type. Getters become read-only property fields, and methods returning IEnumerable<T> become
 * grids with buttons taken from the item type. Other methods become top buttons or tool inputs
 * with a tool button through WidgetGroup. Make must run first, since it stores the page,
 * translator, factory and transfer data that Show and every later click use. Clicks whose method
 * returns a new api object hand it to the page factory, which builds the next page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Naked.Gui.Engine
{
    public class PageBuilder
    {
        /// <summary>
        /// DeclaredOnly drops inherited members, so methods such as ToString or GetType from Object
        /// never turn into buttons.
        /// </summary>
        private const BindingFlags BindingFlags = System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;

        private IGuiTranslator _translator;
        private PageCallback _pageFactory;
        private IGuiPage _guiPage;
        private string _pageId;
        private TransferData _transfer;

        public void Make(object api, TransferData transfer, IGuiPage guiPage, IGuiPage parent, PageCallback pageFactory, IGuiTranslator translator)
        {
            var type = api.GetType();

            _transfer = transfer;
            _guiPage = guiPage;
            _pageFactory = pageFactory;
            _translator = translator;

            _pageId = type.Name;
            // The type name serves as both scope and key, so an api of type Orders asks
            // Translate("Orders", "Orders") for its title.
            var title = _translator.Translate(_pageId, _pageId);
            _guiPage.SetId(_pageId, title);
            _guiPage.SetState(parent);
            _guiPage.SetUtils(ExtractGettersValues);

            // Looked up before the members are walked, so every grid gets the row-select handler
            // wherever OnRowSelect is declared.
            var onRowSelect = type.GetMethod("OnRowSelect", BindingFlags);

            // Properties themselves are skipped below, because their get_ accessor methods already
            // stand for them.
            foreach (var member in type.GetMembers(BindingFlags))
            {
                if (member.MemberType != MemberTypes.Method)
                {
                    continue;
                }

                var apiMethod = (MethodInfo)member;
                // Tested before IsGetter, so a property of type IEnumerable<T> becomes a grid
                // rather than a property field.
                if (IsEnumerable(apiMethod.ReturnType))
                {
                    AddGridAndNestedTool(api, apiMethod, onRowSelect);
                    continue;
                }

                if (IsGetter(apiMethod))
                {
                    // The getter runs once while the page is built; the field shows that value,
                    // and null shows as empty text.
                    var propValue = apiMethod.Invoke(api, new object[] { });
                    var propValueString = propValue == null ? "" : propValue.ToString();
                    // Strips the accessor prefix, so get_Total yields Total, which is also the key
                    // for the caption and the width.
                    var propName = apiMethod.Name.Substring("get_".Length);
                    var propCaption = _translator.Translate(_pageId, propName);

                    var guiField = new GuiField() { Caption = propCaption };
                    _translator.ApplyWidth(_pageId, propName, guiField);
                    _guiPage.MakePropertyField(guiField, propValueString);

                    continue;
                }

                // OnRowSelect is wired into every grid's row-select handler instead of getting a
                // button of its own.
                if (apiMethod.Name == "OnRowSelect")
                {
                    continue;
                }

                // A parameterless method ends up as a top button; one with parameters gets an
                // input per parameter plus a tool button.
                var widgetGroup = MakeWidgetGroup(api, apiMethod);
                AddToolButton(widgetGroup);
            }
        }

        /// <summary>
        /// The list includes null values, and it also includes getters that return
        /// IEnumerable&lt;T&gt;, unlike the property fields.
        /// </summary>
        private IReadOnlyList<object> ExtractGettersValues(object api)
        {
            var type = api.GetType();
            var getters = new List<object>();

            foreach (var member in type.GetMembers(BindingFlags))
            {
                if (member.MemberType != MemberTypes.Method)
                {
                    continue;
                }

                var apiMethod = (MethodInfo)member;
                if (IsGetter(apiMethod))
                {
                    var propValue = apiMethod.Invoke(api, new object[] { });
                    getters.Add(propValue);
                }                
            }

            return getters;
        }

        private void AddGridAndNestedTool(object api, MethodInfo apiMethod, MethodInfo onRowSelect)
        {
            // The item type is the single generic argument of IEnumerable<T>; each parameterless
            // non-getter method on it becomes a top button acting on the selected row.
            var itemType = apiMethod.ReturnType.GetGenericArguments()[0];

            foreach (var member in itemType.GetMembers(BindingFlags))
            {
                if (member.MemberType != MemberTypes.Method)
                {
                    continue;
                }

                var method = (MethodInfo)member;
                if (IsGetter(method))
                {
                    continue;
                }

                AddGridTool(method);
            }

            var parameters = apiMethod.GetParameters();

            // With UseSelfApi, a click reopens this same api with the entered values as
            // TransferData, so the rebuilt page calls this method with them.
            if (parameters.Length > 0)
            {
                var widgetGroup = MakeWidgetGroup(api, apiMethod);
                widgetGroup.UseSelfApi();
                AddToolButton(widgetGroup);

            }
            
            // A TransferData with no ParamList, or none at all, gives all-null arguments, which
            // Invoke passes as defaults for value types.
            var paramList = _transfer?.ParamList ?? new object[parameters.Length];            
            var items = (IEnumerable)apiMethod.Invoke(api, paramList);

            // The handler reads the selected row only when OnRowSelect exists, and passes that row
            // as its single argument.
            _guiPage.MakeOrUpdateGrid(items, () =>
            {
                if (onRowSelect != null)
                {
                    var item = _guiPage.SelectedGridItem();
                    onRowSelect.Invoke(api, new[] { item });
                }
            });
        }

        public void Show(IGuiPage parent)
        {
            _guiPage.Show(parent);
        }

        private void AddToolButton(WidgetGroup widgetGroup)
        {
            // The inputs were already created in MakeWidgetGroup, so the tool button is added
            // after them; its id is the method name.
            if (widgetGroup.Widgets.Length == 0)
            {
                var caption = _translator.Translate(_pageId, widgetGroup.MethodName);
                _guiPage.MakeTopButton(caption, widgetGroup.PostPageContext);
                return;
            }

            var toolCaption = _translator.Translate(_pageId, widgetGroup.MethodName);
            var toolId = widgetGroup.MethodName;

            _guiPage.MakeToolButton(toolId, toolCaption, widgetGroup.PostPageContext);
        }

        private WidgetGroup MakeWidgetGroup(object api, MethodInfo apiMethod)
        {
            var parameters = apiMethod.GetParameters();
            // Each WidgetsRegistry.MakeWidget call adds its input to the page at once, in
            // parameter order.
            var widgetGroup = new WidgetGroup(api, apiMethod, _pageFactory) { GuiPage = _guiPage, Widgets = new WidgetCallbacks[parameters.Length] };

            for (int i = 0; i < parameters.Length; i++)
            {
                ParameterInfo info = parameters[i];
                var widgetContext = new WidgetContext()
                {
                    WidgetGroup = widgetGroup,
                    ParameterName = info.Name,
                    ParameterType = info.ParameterType,
                    ParameterId = $"{apiMethod.Name}_{i}",
                    PageId = _pageId,
                    Translator = _translator,
                };

                widgetGroup.Widgets[i] = WidgetsRegistry.MakeWidget(widgetContext);
            }

            return widgetGroup;
        }

        private void AddGridTool(MethodInfo method)
        {
            if (method.GetParameters().Length != 0)
                return;

            var caption = _translator.Translate(_pageId, method.Name);
            _guiPage.MakeTopButton(caption, () =>
            {
                var item = _guiPage.SelectedGridItem();
                if (item != null)
                {
                    // The item method's return value becomes the child page's api; its fresh
                    // TransferData has no ParamList, so that page's grids get null arguments.
                    var innerApi = method.Invoke(item, new object[] { });
                    if (innerApi != null)
                    {
                        _pageFactory.Invoke(new PageContext
                        {
                            Api = innerApi,
                            ParentPage = _guiPage,
                            TransferData = new TransferData(),
                        });
                    }
                }
                else
                {
                    // Clicking a row tool with no row selected only shows this message.
                    _guiPage.ShowMessageBox("Item not selected.");
                }
            });
        }

        private static bool IsEnumerable(Type returnType)
        {
            // Only the exact IEnumerable<T> type matches, so methods returning List<T> or arrays
            // fall through to the other cases.
            return returnType.IsGenericType && returnType.GetGenericTypeDefinition() == typeof(IEnumerable<>);
        }

        private static bool IsGetter(MethodInfo info)
        {
            // The parameter count check excludes indexer accessors, which are also special-named
            // get_ methods.
            return info.IsSpecialName && (info.Attributes & MethodAttributes.HideBySig) != 0
                && info.Name.StartsWith("get_") && info.GetParameters().Length == 0;
        }
    }
}
