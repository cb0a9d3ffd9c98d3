/*
 * Starts the WPF application by setting the Telerik Windows8 palette, allowing a single running
 * instance through a named mutex, forcing the Italian culture on the UI thread and on WPF
 * elements, and then showing the login window with a new LoginViewModel. The three static colors
 * are left for other code to read. The instance check runs before the culture setup and the login
 * window, so a second launch shuts down without showing any window.
 */
using System.Threading;
using System.Windows;

namespace VallaTix.WPF
{
    /// <summary>
    /// Logica di interazione per App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region VARIABILI
        /// <summary>
        /// Kept in a field for the life of the App so the named mutex stays reachable and owned
        /// while this instance runs.
        /// </summary>
        Mutex mutex;
        public static System.Windows.Media.Color AnagraficheBackColor = System.Windows.Media.Color.FromRgb(113, 199, 236);
        public static System.Windows.Media.Color FormazioneBackColor = System.Windows.Media.Color.FromRgb(68, 224, 176);
        public static System.Windows.Media.Color SicurezzaBackColor = System.Windows.Media.Colors.DarkRed;
        #endregion
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            #region PALETTE
            Telerik.Windows.Controls.Windows8Palette.Palette.MainColor = System.Windows.Media.Colors.White;
            Telerik.Windows.Controls.Windows8Palette.Palette.AccentColor = System.Windows.Media.Color.FromRgb(41, 169, 225);
            Telerik.Windows.Controls.Windows8Palette.Palette.BasicColor = System.Windows.Media.Colors.LightGray;
            Telerik.Windows.Controls.Windows8Palette.Palette.StrongColor = System.Windows.Media.Colors.Gray;
            Telerik.Windows.Controls.Windows8Palette.Palette.MarkerColor = System.Windows.Media.Colors.Black;
            Telerik.Windows.Controls.Windows8Palette.Palette.ValidationColor = System.Windows.Media.Colors.Red;
            #endregion

            const string Appname = "VallaTix";
            bool createdNew;

            // initiallyOwned is true, so createdNew comes back false when a mutex named "VallaTix"
            // already exists, meaning another instance holds it.
            mutex = new Mutex(true, Appname, out createdNew);
            if (!createdNew)
            {
                //app is already running! Exiting the application
                Application.Current.Shutdown();
                return;
            }
            // Thread cultures govern string formatting in code; the LanguageProperty override
            // below makes XAML bindings format dates and numbers as it-IT instead of the WPF
            // default en-US.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("it-IT");
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("it-IT");
            // OverrideMetadata may be called only once per type, so this startup code must not run
            // twice in the same process.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));

            // The login window is the first window; App creates no main window here.
            var loginVM = new ViewModel.LoginViewModel();
            var login = new View.LoginView() { DataContext = loginVM };
            login.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

        }
    }
}
