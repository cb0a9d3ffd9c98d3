/*
 * View model for the login window. The constructor copies connection settings into the shared
 * ModelGlobals instance and opens one database context, which every later query here reuses.
 * LoginCommand runs Login, which checks username, password, user record and password hash in that
 * order and stops at the first failure. On success it stores the user and that user's permissions
 * in ModelGlobals, opens the main window and raises RequestClose. On failure it only shows the
 * error text through ErrorMessage and ErrorMessageVisibility.
 */
using System;
using System.Linq;
using VallaTix.DAL.Model;
using System.Data.Entity.Core;
using System.Security.Cryptography;
using System.Data.Entity;
using System.Threading.Tasks;
using System.Windows.Input;
using EVNODOR.WPFUtils.Common;
using System.Windows;
using System.Windows.Threading;
using System.ComponentModel;
using System.Configuration;
using EVNODOR.WPFUtils.ViewModel;
using System.Linq.Expressions;
using VallaTix.DAL;
using VallaTix.DAL.Helpers;
using Stimulsoft.Report.Dictionary;

namespace VallaTix.WPF.ViewModel
{
    public class LoginViewModel : ViewModelBase
    {
        #region Local Variables
        /// <summary>
        /// Context created once in the constructor and used for both the user lookup and the
        /// permission query.
        /// </summary>
        private TELLEZAModel db;
        private RelayCommand _loginCommand;
        private bool _isBusy;
        private string _busyMessage;
        private string _errorMessage;
        /// <summary>
        /// User found by the last login attempt; Login copies it into ModelGlobals only when no
        /// error message was set.
        /// </summary>
        private adm_Utente utente;
        #endregion



        /// <summary>
        /// Raised only after the main window is shown, so a listener can close the login window
        /// without leaving the application with no window open.
        /// </summary>
        public event EventHandler RequestClose;

        public LoginViewModel()
        {
            // Server and credentials come from the appSettings of App.config.
            ModelGlobals.Instance.Server = ConfigurationManager.AppSettings["Server"];
            // A key missing from appSettings yields null here rather than an exception.
            ModelGlobals.Instance.Catalog = ConfigurationManager.AppSettings["Catalog"];
            ModelGlobals.Instance.User = ConfigurationManager.AppSettings["User"];
            ModelGlobals.Instance.Pwd = ConfigurationManager.AppSettings["Pwd"];
            // The four values are stored on the shared instance before TryUpdateDb and
            // GetNewDBModel run on that same instance.
            ModelGlobals.Instance.TryUpdateDb();

            db = ModelGlobals.Instance.GetNewDBModel();
        }

        #region Commands
        /// <summary>
        /// Async void, so an exception after an await cannot reach the command's caller; the catch
        /// block below is the only place errors are handled.
        /// </summary>
        private async void Login()
        {
            try
            {
                IsBusy = true;
                BusyMessage = "Autenticazione e caricamento permessi in corso...";

                // Background priority is below render priority, so the busy message can be drawn
                // before the checks run.
                await Dispatcher.CurrentDispatcher.InvokeAsync(() =>
                    {
                        // login
                        _errorMessage = string.Empty;

                        if (string.IsNullOrWhiteSpace(this.Username))
                            _errorMessage = "Inserire il nome utente";
                        else
                        {
                            if (string.IsNullOrWhiteSpace(this.Password))
                                _errorMessage = "Inserire la password";
                            else
                            {
                                // Users flagged as deleted never match, so their names report
                                // "Nome utente non valido".
                                utente = db.Utenti.FirstOrDefault(x => x.Username == this.Username && x.IsDeleted == false);
                                if (utente == null)
                                    _errorMessage = "Nome utente non valido";
                                else
                                {
                                    if (!PasswordValida(utente.Password, this.Password))
                                        _errorMessage = "Password non valida";
                                }
                            }
                        }
                    }, DispatcherPriority.Background);

                IsBusy = false;
                if (string.IsNullOrWhiteSpace(_errorMessage))
                {
                    ModelGlobals.Instance.Utente = utente;

                    // load permissions
                    var qry = from gf in db.GruppiFunzionali
                              join gfu in db.UtentiGruppiFunzionali on gf.Id equals gfu.FK_GruppoFunzionale
                              where gfu.FK_Utente == utente.Id
                              select gf;

                    // Each feature of each group adds one entry, so a feature reachable through
                    // two groups is added twice.
                    foreach (var gf in qry)
                    {
                        foreach (var pg in gf.LstFunzionalita)
                        {
                            ModelGlobals.Instance.LstPermessi.Add(new PermissionHelperClass() { FeatureCode = pg.Funzionalita.CodiceFeature, ReadOnly = pg.SolaLettura });
                        }
                    }

                    var vm = new MainWindowViewModel();
                    // Menu visibility is set before the window is shown, after the permissions
                    // above are loaded.
                    vm.SetMenuVisibility();

                    var win = new MainWindow();
                    win.DataContext = vm;
                    win.Show();

                    if (RequestClose != null)
                        RequestClose(this, EventArgs.Empty);
                }
                else
                {
                    OnPropertyChanged(this.NameOf(p => p.ErrorMessage));
                    OnPropertyChanged(this.NameOf(p => p.ErrorMessageVisibility));
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                this.HandleError(this, "Errore nella procedura di login", ex);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Hashes the typed text with ModelGlobals.GetHashString and compares it to the stored
        /// value by exact, case-sensitive string equality.
        /// </summary>
        public static bool PasswordValida(string PasswordHash, string PasswordPlainText)
        {
            return PasswordHash == ModelGlobals.GetHashString(PasswordPlainText);
        }
        #endregion

        #region Properties
        public string Username { get; set; }
        public string Password { get; set; }
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged(this.NameOf(p => p.IsBusy));
            }
        }
        public string BusyMessage
        {
            get { return _busyMessage; }
            set
            {
                _busyMessage = value;
                OnPropertyChanged(this.NameOf(p => p.BusyMessage));
            }
        }
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;

            }
            set
            {
                _errorMessage = value;
                OnPropertyChanged(this.NameOf(p => p.ErrorMessage));
                OnPropertyChanged(this.NameOf(p => p.ErrorMessageVisibility));
            }
        }
        public Visibility ErrorMessageVisibility
        {
            get
            {
                // Collapsed for null, empty or whitespace-only text, so clearing the message hides
                // the error area.
                return (string.IsNullOrWhiteSpace(_errorMessage) ? Visibility.Collapsed : Visibility.Visible);
            }
        }
        #endregion

        #region Commands
        public ICommand LoginCommand
        {
            get
            {
                // Created on first access and reused afterwards; the command parameter is ignored.
                if (_loginCommand == null)
                    _loginCommand = new RelayCommand(param => this.Login());

                return _loginCommand;
            }
        }
        #endregion

        #region Validation
        void ValidateCredentials()
        {
            _errorMessage = string.Empty;

            if (string.IsNullOrWhiteSpace(this.Username))
                _errorMessage = "Inserire il nome utente";
            else
            {
                if (string.IsNullOrWhiteSpace(this.Password))
                    _errorMessage = "Inserire la password";
                else
                {
                    this.utente = db.Utenti.FirstOrDefault(x => x.Username == this.Username && x.IsDeleted == false);
                    if (this.utente == null)
                        _errorMessage = "Nome utente non valido";
                    else
                    {
                        if (!LoginViewModel.PasswordValida(this.utente.Password, this.Password))
                            _errorMessage = "Password non valida";
                    }
                }
            }
        }
        #endregion
    }
}
