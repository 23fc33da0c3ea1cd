/*
 * Holds the argument values passed to a rebuilt page's grid methods.
 */
namespace Naked.Gui.Engine
{
    public class TransferData
    {
        public object[] ParamList { get; set; }
    }
}
