/*
 * Wraps the callback that reads one parameter widget's current value.
 */
using System;

namespace Naked.Gui.Engine
{
    class WidgetCallbacks
    {
        public Func<object> GetEnteredValue;
    }
}
