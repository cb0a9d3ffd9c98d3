using System;
using System.Windows.Input;
using System.Windows.Media;
using EVNODOR.WPFUtils.Common;

namespace EVNODOR.WPFUtils.ViewModel
{
    /// <summary>
    /// A screen shown as a tab of the shell. CloseCommand only asks to close (RequestClose); the
    /// shell decides, and disposes the workspace once the close is accepted.
    /// </summary>
    public abstract class WorkspaceViewModel : ViewModelBase, IDisposable
    {
        private RelayCommand _closeCommand;
        private bool _disposed;

        protected WorkspaceViewModel()
        {
            BackgroundColor = Brushes.Transparent;
        }

        public string DisplayName { get; set; }

        public bool OpenOnce { get; set; }

        public Brush BackgroundColor { get; set; }

        public event EventHandler RequestClose;

        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new RelayCommand(param => OnRequestClose());
                return _closeCommand;
            }
        }

        private void OnRequestClose()
        {
            var handler = RequestClose;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// True when this workspace may be left or closed.
        /// </summary>
        public virtual bool ChangeWorkspace()
        {
            return true;
        }

        public virtual void WorkSpaceSelected()
        {
        }

        public virtual void WorkSpaceUnselected()
        {
        }

        public virtual void RefreshWorkspace()
        {
        }

        /// <summary>
        /// Releases what the workspace holds (subscriptions): called once by Dispose.
        /// </summary>
        public virtual void CleanupBeforeClose()
        {
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            CleanupBeforeClose();
        }
    }
}
