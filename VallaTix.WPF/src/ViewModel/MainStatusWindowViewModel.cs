/*
 * Workspace view model whose only behaviour is setting a fixed display name in its constructor.
 */
using EVNODOR.WPFUtils.ViewModel;

namespace VallaTix.WPF.ViewModel
{
    public class MainStatusWindowViewModel : WorkspaceViewModel
    {
        #region Constructor

        public MainStatusWindowViewModel()
        {
            this.DisplayName = "TELLEZA Management";
        }

        #endregion // Constructor
    }
}
