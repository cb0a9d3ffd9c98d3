/*
 * Keeps the list of incarichi records behind a list/detail workspace. All work goes through one
 * database context, created with the view model and shared with the competences and courses detail
 * panels. Loading builds the list in a queued dispatcher job and announces it afterwards. New,
 * Save, Delete and Undo act on the one selected record, and each successful run clears the
 * selection, which brings the list tab forward. A risk-document change reloads the list and drops
 * the selection. CleanupBeforeClose removes that subscription, so it must run when the workspace
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EVNODOR.Commons;
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Interfaces;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using VallaTix.WPF.ViewModel.Anagrafiche.IncarichiItems;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class IncarichiViewModel : WorkspaceViewModel, INeedDocumentoRischioChangedNotifications
    {

        #region Constructors

        public IncarichiViewModel()
        {
            BackgroundColor = new System.Windows.Media.SolidColorBrush(App.AnagraficheBackColor);
            DisplayName = "Incarichi";
            OpenOnce = true;
            // Set before CaricaIncarichi, so the first load already shows only active records.
            VisualizzaSoloAttivi=true;

            // Field initializers run before this body, so db already holds the context these
            // panels share with this view model.
            DettaglioCompetenze = new IncarichiCompetenzeViewModel(db, this);
            DettaglioCorsi = new IncarichiCorsiViewModel(db, this);
            // CaricaIncarichi is async void and queues its work, so the constructor returns while
            // LstIncarichi is still null; the list appears only when the queued load finishes and
            // raises its notification.
            CaricaIncarichi();
            ModelGlobals.Instance.SubscribeDocumentoRischioChangedNotification(this);
        }

        #endregion

        #region Properties
        public IncarichiCompetenzeViewModel DettaglioCompetenze { get; set; }
        public IncarichiCorsiViewModel DettaglioCorsi { get; set; }

        private ObservableCollection<incarichi> _lstIncarichi = null;
        public ObservableCollection<incarichi> LstIncarichi
        {
            get
            {
                return _lstIncarichi;
            }
        }

        public void DocumentoRischioChanged()
        {
            // The reload reads the current VisualizzaSoloAttivi value, so the active-only filter
            // stays as the user left it.
            CaricaIncarichi();
            CurrentIncarico = null;  //Esce dal dettaglio
        }



        public override void CleanupBeforeClose()
        {
            ModelGlobals.Instance.UnSubscribeDocumentoRischioChangedNotification(this);

            base.CleanupBeforeClose();
        }


        private bool _visualizzaSoloAttivi;

        /// <summary>
        /// The setter does not reload anything. The filter is read only inside CaricaIncarichi, so
        /// a change takes effect at the next load.
        /// </summary>
        public bool VisualizzaSoloAttivi
        {
            get { return _visualizzaSoloAttivi; }
            set { _visualizzaSoloAttivi = value; OnPropertyChanged(this.NameOf(p => p.VisualizzaSoloAttivi)); }
        }

    

        private bool _isBusy = false;
        public bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; OnPropertyChanged(this.NameOf(p => p.IsBusy)); }
        }

        private bool _elencoSelected = false;
        public bool ElencoSelected
        {
            get { return _elencoSelected; }
            set { _elencoSelected = value; OnPropertyChanged(this.NameOf(p => p.ElencoSelected)); }
        }

        private bool _dettaglioSelected = false;
        public bool DettaglioSelected
        {
            get { return _dettaglioSelected; }
            set { _dettaglioSelected = value; OnPropertyChanged(this.NameOf(p => p.DettaglioSelected)); }
        }


        private incarichi _currentIncarico = null;
        /// <summary>
        /// FieldsEnabled is derived from this field, so the setter raises its notification too.
        /// </summary>
        public incarichi CurrentIncarico
        {
            get
            {
                return _currentIncarico;
            }
            set
            {
                _currentIncarico = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentIncarico));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));

                // Only clearing the selection switches tabs. A non-null value leaves the tab flags
                // alone, which is why New sets DettaglioSelected itself.
                if (_currentIncarico == null)
                {
                    ElencoSelected = true;
                }
            }
        }

        public bool FieldsEnabled
        {
            get
            {
                return _currentIncarico != null;
            }
        }


        /// <summary>
        /// A single context lives as long as the view model. Edits to tracked records pile up in it
        /// until SaveChanges writes them or db.Undo discards them.
        /// </summary>
        TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        #endregion

        #region Commands
        private RelayCommand _newCommand = null;

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    _newCommand = new RelayCommand(
                                    param => this.New());
                }
                return _newCommand;
            }
        }

        private RelayCommand _saveCommand = null;

        /// <summary>
        /// Save, Delete and Undo are enabled only while a record is selected; their conditions read
        /// the backing field directly.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new RelayCommand(
                                    param => this.Save(),
                                    param => (this._currentIncarico != null));
                }
                return _saveCommand;
            }
        }


        private RelayCommand _deleteCommand = null;

        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new RelayCommand(
                                    param => this.Delete(),
                                    param => (this._currentIncarico != null));
                }
                return _deleteCommand;
            }
        }

        private RelayCommand _undoCommand = null;

        public ICommand UndoCommand
        {
            get
            {
                if (_undoCommand == null)
                {
                    _undoCommand = new RelayCommand(
                                    param => this.Undo(),
                                    param => (this._currentIncarico != null));
                }
                return _undoCommand;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The new record starts with id 0 and is neither in the context nor in the list. Save uses
        /// that id to decide whether to insert it.
        /// </summary>
        private void New()
        {
            try
            {
                CurrentIncarico = new incarichi();
                DettaglioSelected = true;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuova anagrafica incarico", ex);
            }
        }

        async void CaricaIncarichi()
        {
            try
            {
                // IsBusy is raised before the await, so the busy message is shown before the
                // queued load starts.
                IsBusy = true;

                // Runs on the UI thread at background priority, after the busy message has been
                // drawn, since the context is shared with the detail panels.
                await Dispatcher.CurrentDispatcher.InvokeAsync(() =>
                {
                    try
                    {
                        // Any active-only filtering happens in memory after the full fetch. For
                        // example, 10 records of which 3 are inactive leave 7 in the list.
                        var lst = IncarichiRepository.Get(db, false);
                        if (_visualizzaSoloAttivi)
                            lst = lst.Where(x => x.attivo).ToList();

                        // The list is assigned to the field directly, so the binding sees it only
                        // through the notification after the await.
                        this._lstIncarichi = new ObservableCollection<incarichi>(lst);
                    }
                    catch (Exception ex)
                    {
                        // A load failure is reported here and leaves the previous list in place;
                        // the outer handler still runs the notification and clears IsBusy.
                        this.HandleError(this, "Errore caricamento incarichi", ex);
                    }

                }, DispatcherPriority.Background);
                // This runs after the await so the binding picks up the new collection. After a
                // failed load it re-announces the previous list.
                this.OnPropertyChanged(this.NameOf(p => p.LstIncarichi));
                IsBusy = false;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore caricamento incarichi", ex);
            }
        }

        private void Save()
        {
            try
            {
                // An invalid record gets no message from this method and stays selected, so the
                // user can correct it and save again.
                if (this._currentIncarico.IsValid())
                {
                    // An id of 0 marks a record that was never stored. Records already stored are
                    // tracked by the context, so SaveChanges alone writes their edits.
                    if (CurrentIncarico.id == 0)
                    {
                        IncarichiRepository.Add(db, this._currentIncarico);
                        // The Contains check matters after a failed insert: the record is still in
                        // the list from that attempt, so a retry must not add it a second time.
                        if (!LstIncarichi.Contains(this._currentIncarico)) LstIncarichi.Add(this._currentIncarico);
                    }

                    db.SaveChanges();
                    // The selection is cleared only after SaveChanges succeeds, so a failure keeps
                    // the record open in the detail panel.
                    CurrentIncarico = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                // A new item that could not be stored leaves the context, so no later save inserts
                // it; it stays listed and selected, and the next Save adds it again.
                if (this._currentIncarico.id == 0) { db.Undo(this._currentIncarico); }
                HandleError(this, "Errore salvataggio anagrafica incarico", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Any answer other than Yes leaves both the context and the list untouched.
                if (AskQuestion("Eliminare l'anagrafica del incarico selezionato?") == MessageBoxResult.Yes)
                {
                    // The row is removed from the list only after SaveChanges succeeds, so a
                    // failed delete leaves it visible and Undo reverts it.
                    IncarichiRepository.Delete(db, this._currentIncarico);
                    db.SaveChanges();

                    LstIncarichi.Remove(this._currentIncarico);
                    CurrentIncarico = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione anagrafica incarico", ex);
                // Undo reverts the pending delete in the context and clears the selection. This
                // runs after the error has been reported.
                Undo();
            }
        }

        /// <summary>
        /// Discards pending context changes for the selected record and then clears the selection.
        /// Save's error path also relies on db.Undo to take an unsaved new record out of the
        /// context.
        /// </summary>
        private void Undo()
        {
            try
            {
                db.Undo(this._currentIncarico);
                CurrentIncarico = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche anagrafica incarico", ex);
            }
        }
        #endregion

    }
}
