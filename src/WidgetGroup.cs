/*
 * Ties one api method to the input widgets for its parameters, and runs it when its button or an
 * input's enter callback calls PostPageContext. Values are read from every widget in parameter
 * order, and a format or overflow error shows a message and stops. In self-api mode the same api
 * is posted again with the values as transfer data, so the page is rebuilt with its grid filled
 * from them. Otherwise the method is invoked, and its result opens a child page.
 */
using System;
using System.Reflection;

namespace Naked.Gui.Engine
{
    class WidgetGroup
    {
        private readonly MethodInfo _apiMethod;
        private readonly object _api;
        private readonly PageCallback _pageCallback;
        private bool _isSelfApi;

        public WidgetGroup(object api, MethodInfo apiMethod, PageCallback pageCallback)
        {
            _apiMethod = apiMethod;
            _pageCallback = pageCallback;
            _api = api;
        }

        public IGuiPage GuiPage { get; set; }
        public WidgetCallbacks[] Widgets { get; set; }
        public string MethodName => _apiMethod.Name;

        public void UseSelfApi()
        {
            _isSelfApi = true;
        }

        public void PostPageContext()
        {
            // Slot i matches parameter i, since MakeWidgetGroup filled Widgets in parameter order.
            var paramList = new object[Widgets.Length];

            try
            {
                for (int i = 0; i < Widgets.Length; i++)
                {
                    paramList[i] = Widgets[i].GetEnteredValue();
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                // A value that cannot be read, such as text in an int input, runs nothing and is shown.
                GuiPage.ShowMessageBox(ex.Message);
                return;
            }

            if (_isSelfApi)
            {
                _pageCallback(new PageContext { Api = _api, ParentPage = GuiPage, TransferData = new TransferData { ParamList = paramList } });
            }
            else
            {
                // The method's return value becomes the api of the new page; a null result opens
                // no page.
                var innerApi = _apiMethod.Invoke(_api, paramList);
                if (innerApi != null)
                {
                    _pageCallback(new PageContext { Api = innerApi, ParentPage = GuiPage });
                }
            }
        }
    }
}
