using System.Threading.Tasks;
using LanraVia.Db;

namespace BelviVo.UI
{
    /// <summary>
    /// A control that a MultiControlPanel of the main window holds and that an AllControls manager
    /// creates, activates and closes.
    /// </summary>
    public interface IControl
    {
        int UniqueId { get; }
        string Title { get; set; }
        int Order { get; set; }
        UID Content { get; }
        void Close();
        void ActiveChanged(bool active);
        Task Init(UID content);
        void SetFocus();
    }
}
