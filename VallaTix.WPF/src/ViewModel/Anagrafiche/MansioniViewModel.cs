/*
 * Backs the WPF screen that edits the list of roles (mansioni). It loads the roles from one data
 * context into a list and lets the user create, save, delete or undo changes on the selected role.
 * The six detail view models get the same context and this instance, so they work on the same
 * tracked objects. The list is rebuilt at background dispatcher priority whenever the
 * risk-document notification arrives. Clearing the current role switches the screen back to the
 * list. On close, the view model unsubscribes from the notification and disposes the risk detail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EVNODOR.WPFUtils.ViewModel;
using EVNODOR.Commons.ExtensionMethods;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using VallaTix.DAL.Model;
using VallaTix.WPF.ViewModel.Anagrafiche.MansioniItems;
using System.Windows.Media;
using System.Windows.Threading;
using Common = EVNODOR.WPFUtils.Common;



namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class MansioniViewModel : WorkspaceViewModel, DAL.Interfaces.INeedDocumentoRischioChangedNotifications
    {
        #region Fields

        private ObservableCollection<mansioni> _lstMansioni;
        private mansioni _currentMansione;
        private bool _isBusy;
        private bool _elencoSelected;
        private bool _dettaglioSelected;
        /// <summary>
        /// Created once for each view model. Every operation and every detail view model uses this
        /// same context, so pending edits stay in it until SaveChanges or Undo.
        /// </summary>
        private TELLEZAModel db = DAL.ModelGlobals.Instance.GetNewDBModel();
        private Common.RelayCommand _newCommand;
        private Common.RelayCommand _saveCommand;
        private Common.RelayCommand _deleteCommand;
        private Common.RelayCommand _undoCommand;
        private bool _visualizzaSoloAttivi;

        #endregion // Fields

        #region Constructor

        public MansioniViewModel()
            : base()
        {
            this.BackgroundColor = new SolidColorBrush(App.AnagraficheBackColor);
            this.DisplayName = "Mansioni";
            this.OpenOnce = true;
            // Set before the first load, so the initial list holds only active roles.
            this.VisualizzaSoloAttivi = true;

            // The details are built before CaricaMansioni runs, and each one receives the shared
            // context and this view model.
            this.DettaglioCompetenze = new MansioniCompetenzeViewModel(db, this);
            this.DettaglioAttivita = new MansioniAttivitaViewModel(db, this);
            this.DettaglioIncarichi = new MansioniIncarichiViewModel(db, this);
            this.DettaglioRischi = new MansioniRischiViewModel(db, this);
            this.DettaglioCorsi = new MansioniCorsiViewModel(db, this);
            this.DettaglioArgomenti = new MansioniArgomentiViewModel(db, this);
            this.CaricaMansioni();
            // Paired with the unsubscribe in CleanupBeforeClose. Without it, the publisher would
            // keep calling a closed screen.
            DAL.ModelGlobals.Instance.SubscribeDocumentoRischioChangedNotification(this);
        }

        #endregion // Constructor

        #region Public Properties

        public MansioniCompetenzeViewModel DettaglioCompetenze { get; set; }
        public MansioniAttivitaViewModel DettaglioAttivita { get; set; }
        public MansioniIncarichiViewModel DettaglioIncarichi { get; set; }
        public MansioniRischiViewModel DettaglioRischi { get; set; }
        public MansioniCorsiViewModel DettaglioCorsi { get; set; }
        public MansioniArgomentiViewModel DettaglioArgomenti { get; set; }


        public ObservableCollection<mansioni> LstMansioni
        {
            // There is no setter. The field is replaced by CaricaMansioni, so bindings only see a
            // new list through the explicit notification raised there.
            get { return _lstMansioni; }
        }

        public bool VisualizzaSoloAttivi
        {
            get { return _visualizzaSoloAttivi; }
            // Only raises the notification. The filter takes effect on the next CaricaMansioni
            // call, not immediately.
            set
            {
                _visualizzaSoloAttivi = value;
                OnPropertyChanged(this.NameOf(p => p.VisualizzaSoloAttivi));
            }
        }


        #endregion // Public Properties

        #region Private methods

        private void New()
        {
            try
            {
                // The new role is not yet in the context or the list. Save adds it to both when
                // its id is still 0.
                CurrentMansione = new mansioni();

                this.DettaglioSelected = true;

            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuova anagrafica mansione", ex);
            }
        }

        /// <summary>
        /// Declared async void, so callers such as the constructor and DocumentoRischioChanged
        /// continue before the reload ends. Dispatcher.CurrentDispatcher is the calling thread's
        /// dispatcher, and Background priority queues the query behind higher-priority UI work.
        /// </summary>
        private async void CaricaMansioni()
        {
            try
            {
                IsBusy = true;
                await Dispatcher.CurrentDispatcher.InvokeAsync(() =>
                {
                    try
                    {
                        var elencoMansioni = DAL.Repository.MansioniRepository.Get(this.db);

                        // The filter runs in memory, on the list the repository returned.
                        if (this._visualizzaSoloAttivi)
                            elencoMansioni = elencoMansioni.Where(x => x.attivo).ToList();

                        // The collection is replaced, not refilled. The UI learns of it only
                        // through the notification raised after the await.
                        this._lstMansioni = new ObservableCollection<mansioni>(elencoMansioni);
                    }
                    catch (Exception ex)
                    {
                        // A failure inside the load is caught here, so the outer catch only sees
                        // errors raised outside it.
                        HandleError(this, "Errore caricamento mansioni", ex);
                    }
                }, DispatcherPriority.Background);
                // Raised after the await, so the UI rebinds once to the finished collection. It is
                // raised even when the inner load failed and the old collection is kept.
                OnPropertyChanged(this.NameOf(p => p.LstMansioni));
                IsBusy = false;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore caricamento mansioni", ex);
            }
        }


        private void Save()
        {
            try
            {
                // If validation fails, nothing is saved and no message appears. The role stays
                // selected for further editing.
                if (this._currentMansione.IsValid())
                {
                    // An id of 0 marks a role not yet stored. Existing roles are already tracked
                    // by the context, so SaveChanges alone writes their edits.
                    if (CurrentMansione.id == 0)
                    {
                        DAL.Repository.MansioniRepository.Add(this.db, this._currentMansione);
                        // The Contains check keeps a retried Save from listing the same new role
                        // twice.
                        if (!this.LstMansioni.Contains(this._currentMansione)) this.LstMansioni.Add(this._currentMansione);
                    }
                    this.db.SaveChanges();
                    // Clearing the selection also switches the screen back to the list, through
                    // the CurrentMansione setter.
                    this.CurrentMansione = null;

                    this.ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                // A new role that could not be stored leaves the context, so no later save inserts
                // it; it stays listed and selected, and the next Save adds it again.
                if (_currentMansione.id == 0) { db.Undo(_currentMansione); }
                this.HandleError(this, "Errore salvataggio anagrafica mansione", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Nothing happens unless the user answers Yes.
                if (AskQuestion("Eliminare l'anagrafica della mansione selezionata?") == MessageBoxResult.Yes)
                {
                    DAL.Repository.MansioniRepository.Delete(this.db, this._currentMansione);
                    this.db.SaveChanges();

                    // The role leaves the list only after SaveChanges succeeds. On failure, the
                    // catch shows the error and then calls Undo.
                    this.LstMansioni.Remove(this._currentMansione);
                    this.CurrentMansione = null;
                }
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore eliminazione anagrafica mansione", ex);
                // Undo reverts the role in the context and clears the selection, so a failed
                // delete does not stay pending for the next save.
                this.Undo();
            }
        }


        private void Undo()
        {
            try
            {
                // Discards this role's pending changes in the shared context. The list keeps the
                // same object.
                this.db.Undo(this._currentMansione);
                this.CurrentMansione = null;
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore annullamento modifiche anagrafica mansione", ex);
            }
        }

        #endregion // Private Methods

        /// <summary>
        /// Called through the notification interface. The selection is cleared right away, while
        /// the reload it started is still queued.
        /// </summary>
        public void DocumentoRischioChanged()
        {
            this.CaricaMansioni();
            this.CurrentMansione = null;
        }

        public override void CleanupBeforeClose()
        {
            DAL.ModelGlobals.Instance.UnSubscribeDocumentoRischioChangedNotification(this);
            // The risk tab subscribes on its own and is never in the shell's tabs: it is closed here.
            this.DettaglioRischi.Dispose();
            base.CleanupBeforeClose();
        }

        #region Properties

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged(this.NameOf(p => p.IsBusy));
            }
        }


        #region Properties displayed on screen
        public bool ElencoSelected
        {
            get { return _elencoSelected; }
            set
            {
                _elencoSelected = value;
                OnPropertyChanged(this.NameOf(p => p.ElencoSelected));
            }
        }

        public bool DettaglioSelected
        {
            get { return _dettaglioSelected; }
            set
            {
                _dettaglioSelected = value;
                OnPropertyChanged(this.NameOf(p => p.DettaglioSelected));
            }
        }



        /// <summary>
        /// Also notifies FieldsEnabled, because that value is derived from this field. A non-null
        /// value does not open the detail tab; New sets DettaglioSelected itself.
        /// </summary>
        public mansioni CurrentMansione
        {
            get { return _currentMansione; }
            set
            {
                _currentMansione = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentMansione));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));

                // Any path that clears the selection, such as Save, Delete, Undo or a
                // risk-document change, returns the user to the list tab.
                if (_currentMansione == null)
                {
                    this.ElencoSelected = true;
                }
            }
        }

        /// <summary>
        /// True when a role is selected, whether it is new or already stored.
        /// </summary>
        public bool FieldsEnabled
        {
            get { return this._currentMansione != null; }
        }

        #endregion

        #endregion // Properties

        #region Commands


        /// <summary>
        /// Created on first access and then reused on every get. New has no condition, so it can
        /// replace a selected role with unsaved edits.
        /// </summary>
        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    _newCommand = new Common.RelayCommand(param => this.New());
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
                    // Save, Delete and Undo all require a selected role. Save ignores the command
                    // parameter.
                    _saveCommand = new Common.RelayCommand(param => this.Save(), param => _currentMansione != null);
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
                    // Delete for a role that was never stored still goes through the repository
                    // and SaveChanges.
                    _deleteCommand = new Common.RelayCommand(
                        param => this.Delete(),
                        param => _currentMansione != null);
                }
                return _deleteCommand;
            }
        }

        public ICommand UndoCommand
        {
            get
            {
                if (_undoCommand == null)
                {
                    // Undo shares the same condition, a selected role, as Save and Delete.
                    _undoCommand = new Common.RelayCommand(
                        param => this.Undo(),
                        param => _currentMansione != null);
                }
                return _undoCommand;
            }
        }


        #endregion // Commands
    }
}
