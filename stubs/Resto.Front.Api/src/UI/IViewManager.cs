// Stand-in for the POS host's plug-in SDK (Resto.Front.Api): written from this project's own calls.
namespace Resto.Front.Api.UI
{
    /// <summary>
    /// The host's dialogs. A person types an answer to the prompt; null means the dialog was cancelled.
    /// </summary>
    public interface IViewManager
    {
        string ShowInputDialog(string title, string initialValue);
    }
}
