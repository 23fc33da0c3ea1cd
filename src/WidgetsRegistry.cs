using System;
using System.Collections.Generic;

namespace Naked.Gui.Engine
{
    class WidgetsRegistry
    {
        /// <summary>
        /// Maps a parameter type to a factory for its input; only exact type matches are found, so
        /// derived or nullable types fall through.
        /// </summary>
        public static Dictionary<Type, Func<WidgetContext, WidgetCallbacks>> Registry;

        static WidgetsRegistry()
        {
            Registry = new Dictionary<Type, Func<WidgetContext, WidgetCallbacks>>()
            {
                {typeof(string), CreateStringWidget},
                {typeof(int), CreateIntWidget},
            };
        }

        public static WidgetCallbacks MakeWidget(WidgetContext context)
        {
            // Types not in the registry get a widget with no input whose value is null, so the
            // method gets the parameter's default.
            if (Registry.ContainsKey(context.ParameterType))
            {
                return Registry[context.ParameterType](context);
            }

            return NullWidget;
        }

        private static WidgetCallbacks CreateStringWidget(WidgetContext context)
        {
            var widgetGroup = context.WidgetGroup;
            var toolId = context.ParameterId;
            var caption = context.Translate(context.ParameterName);
            // Pressing enter in the input posts the whole method, not just this field.
            widgetGroup.GuiPage.MakeToolInput(toolId, caption, widgetGroup.PostPageContext, null);

            // The getter reads the page again at post time, so it sees the latest entered text.
            return new WidgetCallbacks { GetEnteredValue = () => widgetGroup.GuiPage.EnteredToolParam(toolId) };
        }

        private static WidgetCallbacks CreateIntWidget(WidgetContext context)
        {
            var widgetGroup = context.WidgetGroup;
            var toolId = context.ParameterId;
            var caption = context.Translate(context.ParameterName);
            widgetGroup.GuiPage.MakeToolInput(toolId, caption, widgetGroup.PostPageContext, null);

            return new WidgetCallbacks
            {
                GetEnteredValue = () =>
                {
                    var enteredValue = widgetGroup.GuiPage.EnteredToolParam(toolId);
                    // Convert.ToInt32 throws on text that is not a whole number or lies outside
                    // the int range, and the group shows the message; a null value gives 0.
                    return Convert.ToInt32(enteredValue);
                }
            };
        }

        private static WidgetCallbacks NullWidget => new WidgetCallbacks { GetEnteredValue = () => null };
    }
}
