/*
 * Code-behind for the login window that keeps LoginViewModel.Password in step with the
 * PasswordBox, since PasswordBox.Password cannot be data-bound. When the view model raises
 * RequestClose the window closes normally; any other way of closing it ends the whole process.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VallaTix.WPF.View
{
    /// <summary>
    /// Logica di interazione per LoginView.xaml
    /// </summary>
    public partial class LoginView : Window
    {
        WPF.ViewModel.LoginViewModel dataContext;
        /// <summary>
        /// Set only by RequestClose; Window_Closed uses it to tell a completed login apart from the
        /// user closing the window.
        /// </summary>
        bool loginCompleted = false;
        public LoginView()
        {
            InitializeComponent();
            this.DataContextChanged += LoginView_DataContextChanged;
        }

        void LoginView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext != null)
            {
                dataContext = DataContext as ViewModel.LoginViewModel;
                if (dataContext != null)
                {
                    // Copies the value already in the box, because the handlers below only run on
                    // later focus and key events.
                    dataContext.Password = Password.Password;
                    dataContext.RequestClose += new EventHandler(dataContext_RequestClose);
                }
            }
        }
        private void dataContext_RequestClose(object sender, EventArgs e)
        {
            loginCompleted = true;
            // The flag is set before Close so that Window_Closed, raised during Close, does not
            // exit the process.
            Close();
        }

        /// <summary>
        /// Environment.Exit ends the process immediately with the current exit code, rather than
        /// going through Application shutdown.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            //Se la finestra di login è chiusa prima del login completo, termina l'applicazione
            if (!loginCompleted)
                Environment.Exit(Environment.ExitCode);
        }
        /// <summary>
        /// These three handlers copy the same value on different events and all assume DataContext
        /// was set to a LoginViewModel first.
        /// </summary>
        private void Password_LostFocus(object sender, RoutedEventArgs e)
        {
            this.dataContext.Password = Password.Password;
        }
        private void Password_TextInput(object sender, TextCompositionEventArgs e)
        {
            this.dataContext.Password = Password.Password;
        }

        private void Password_KeyDown(object sender, KeyEventArgs e)
        {
            this.dataContext.Password = Password.Password;

        }

    }
}
