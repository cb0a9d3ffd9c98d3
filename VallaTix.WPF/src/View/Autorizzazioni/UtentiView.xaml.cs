/*
 * Copies what is typed in the Password control into the plain-text password of the view model's
 * current user, and clears the control whenever the current user changes. The DataContext handler
 * must run first: it stores the view model and subscribes to its PropertyChanged, which the input
 * handlers and the clearing step rely on.
 */
using System.Windows;
using System.Windows.Controls;

namespace VallaTix.WPF.View.Autorizzazioni
{
    using System.ComponentModel;
    using System.Windows.Input;
    using ViewModel.Autorizzazioni;

    /// <summary>
    /// Interaction logic for UtentiView.xaml
    /// </summary>
    public partial class UtentiView : UserControl
    {
        /// <summary>
        /// Set when a non-null DataContext arrives; the input handlers read UtenteCorrente through
        /// it.
        /// </summary>
        private UtentiViewModel _dataContext;
        public UtentiView()
        {
            InitializeComponent();
            this.DataContextChanged += UtentiView_DataContextChanged;
        }

        private void UtentiView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext != null)
            {
                _dataContext = DataContext as UtentiViewModel;
                _dataContext.PropertyChanged += _dataContext_PropertyChanged;
            }
        }

        private void _dataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // GetPropertyName turns the lambda into the property-name string to match, so a user
            // switch empties the control rather than carrying text over.
            if (e.PropertyName == EVNODOR.WPFUtils.Utilities.GetPropertyName<UtentiViewModel>(u => u.UtenteCorrente))
                Password.Password = string.Empty;
        }

        private void Password_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_dataContext.UtenteCorrente != null)
                _dataContext.UtenteCorrente.PasswordPlainText = Password.Password;
        }

        private void Password_TextInput(object sender, TextCompositionEventArgs e)
        {
            if (_dataContext.UtenteCorrente != null)
                _dataContext.UtenteCorrente.PasswordPlainText = Password.Password;
        }

        private void Password_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyDown fires before the key changes the text, so this copy can trail by one
            // keystroke; LostFocus stores the final value.
            if (_dataContext.UtenteCorrente != null)
                _dataContext.UtenteCorrente.PasswordPlainText = Password.Password;
        }
    }
}
