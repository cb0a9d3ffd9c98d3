using System;
using System.ComponentModel;
using System.Windows;

namespace EVNODOR.WPFUtils.ViewModel
{
    /// <summary>
    /// Base of the view models: change notification and the modal message helpers. The boxes have
    /// no owner window, so the helpers may be called from Task.Run bodies too.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised synchronously on the calling thread, with the name unchanged.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Shows the error to the user; it never rethrows.
        /// </summary>
        protected void HandleError(object sender, string message, Exception ex)
        {
            string text = ex == null ? message : message + Environment.NewLine + ex.Message;
            ShowError(text);
        }

        protected void ShowInfo(string text)
        {
            MessageBox.Show(text, "Informazione", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        protected void ShowError(string text)
        {
            MessageBox.Show(text, "Errore", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        protected void ShowExclamation(string text)
        {
            MessageBox.Show(text, "Attenzione", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        protected MessageBoxResult AskQuestion(string question)
        {
            return MessageBox.Show(question, "Conferma", MessageBoxButton.YesNo, MessageBoxImage.Question);
        }
    }
}
