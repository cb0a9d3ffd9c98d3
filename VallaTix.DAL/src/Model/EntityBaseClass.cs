/*
 * Base class for the model entities. It raises PropertyChanged so WPF bindings refresh, and it
 * wraps MessageBox so subclass validation code can show info, error, warning and yes/no dialogs
 * with fixed captions.
 */
using System.ComponentModel;
using System.Windows;

namespace VallaTix.DAL.Model
{
    public class EntityBaseClass : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is copied to a local first, so a subscriber removed on another thread
            // between the null check and the call cannot cause a null reference.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void ShowInfo(string messageText)
        {
            MessageBox.Show(messageText, "Informazione", MessageBoxButton.OK,
                MessageBoxImage.Information);
        }

        protected void ShowError(string messageText)
        {
            MessageBox.Show(messageText, "Errore", MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        protected void ShowExclamation(string messageText)
        {
            MessageBox.Show(messageText, "Attenzione", MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
        }

        protected MessageBoxResult AskQuestion(string questionText)
        {
            return MessageBox.Show(questionText, "Conferma", MessageBoxButton.YesNo, MessageBoxImage.Question);
        }
    }
}
