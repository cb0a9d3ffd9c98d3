using System;
using System.Windows;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using EVNODOR.WPFUtils.Common;
using System.Windows.Input;
using System.Collections.ObjectModel;
using VallaTix.DAL;
using EVNODOR.Commons.ExtensionMethods;
using System.Linq;

namespace VallaTix.WPF.ViewModel.Autorizzazioni
{
    /// <summary>
    /// Maintains application users with their own context. Users are deleted softly, by flag.
    /// </summary>
    public class UtentiViewModel : WorkspaceViewModel
    {
        TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        adm_Utente _utenteCorrente = null;
        ObservableCollection<adm_Utente> _lstUtenti;
        RelayCommand _newCommand;
        RelayCommand _saveCommand;
        RelayCommand _deleteCommand;

        public UtentiViewModel()
        {
            // Fills the backing field directly; LstUtenti has no setter and raises no change
            // notification, so the list must exist before the view binds.
            CaricaUtenti();
            this.DisplayName = "Gestione utenti";
        }

        /// <summary>
        /// All users, including ones flagged deleted, ordered by username.
        /// </summary>
        private void CaricaUtenti()
        {
            try
            {
                _lstUtenti = new ObservableCollection<adm_Utente>(db.Utenti.OrderBy(x => x.Username));
            }
            catch (Exception)
            {
                ShowError("Errore caricamento elenco utenti");
            }
        }

        private void Nuovo()
        {
            try
            {
                UtenteCorrente = new adm_Utente();
            }
            catch (Exception)
            {
                ShowError("Errore creazione nuovo utente");
            }
        }

        /// <summary>
        /// Id 0 marks a new user. The password is replaced by its hash only when plain text was
        /// entered, so saving with a blank box keeps the stored hash. The new user is added to the
        /// list before saving; if the save fails it leaves the context but stays listed and
        /// selected, and the next Save adds it to the context again without listing it twice.
        /// </summary>
        private void Save()
        {
            try
            {
                if (UtenteCorrente.Id == 0)
                {
                    db.Utenti.Add(UtenteCorrente);
                    if (!LstUtenti.Contains(UtenteCorrente)) LstUtenti.Add(UtenteCorrente);
                }
                if (!string.IsNullOrWhiteSpace(UtenteCorrente.PasswordPlainText))
                {
                    UtenteCorrente.Password = ModelGlobals.GetHashString(UtenteCorrente.PasswordPlainText);
                }
                db.SaveChanges();
                UtenteCorrente = null;
                ShowInfo("Dati salvati correttamente");
            }
            catch (Exception)
            {
                // A new user that could not be stored leaves the context, so no later save inserts
                // it; it stays listed and selected, and the next Save adds it again.
                if (UtenteCorrente.Id == 0) { db.Undo(UtenteCorrente); }
                ShowError("Errore salvataggio utente");
            }
        }

        /// <summary>
        /// Sets IsDeleted instead of removing the row, so group links survive; the user disappears
        /// from group pick lists because they filter on IsDeleted. No confirmation is asked.
        /// </summary>
        private void Delete()
        {
            try
            {
                UtenteCorrente.IsDeleted = true;
                db.SaveChanges();
                LstUtenti.Remove(UtenteCorrente);
                UtenteCorrente = null;
            }
            catch (Exception)
            {
                ShowError("Errore eliminazione utente corrente");
                db.Undo(UtenteCorrente);
            }
        }

        public ObservableCollection<adm_Utente> LstUtenti
        {
            get { return _lstUtenti; }
        }

        public adm_Utente UtenteCorrente
        {
            get { return _utenteCorrente; }
            set 
            { 
                _utenteCorrente = value;
                OnPropertyChanged(this.NameOf(p => p.UtenteCorrente));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public Boolean FieldsEnabled
        {
            get { return _utenteCorrente != null; }
        }

        #region Commands
        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    _newCommand = new RelayCommand(param => this.Nuovo());
                }

                return _newCommand;
            }
        }
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new RelayCommand(param => this.Save(), param => UtenteCorrente != null);
                }

                return _saveCommand;
            }
        }
        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new RelayCommand(param => this.Delete(), param => UtenteCorrente != null && UtenteCorrente.Id > 0);
                }

                return _deleteCommand;
            }
        }
        #endregion
    }
}
