/*
 * Edits risk records through a database context owned by the view model and handed, together with
 * this instance, to three detail view models for courses, DPI and health surveillance. The
 * constructor turns on the active-only filter, builds the details, starts the list load and
 * subscribes to risk-document change notifications, which CleanupBeforeClose removes again.
 * CaricaRischi rebuilds the list in a dispatcher callback while IsBusy is set, and a document
 * change clears the selection and reloads. New, Save, Delete and Undo act on CurrentRischio, and
 * clearing the selection brings the list page forward through ElencoSelected.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Interfaces;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository.Anagrafiche;
using VallaTix.WPF.ViewModel.Anagrafiche.RischiItems;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class RischiViewModel : WorkspaceViewModel, INeedDocumentoRischioChangedNotifications
    {
        private ObservableCollection<rischi> _lstRischi;
        private rischi _currentRischio;
        private bool _isBusy;
        private bool _elencoSelected;
        private bool _dettaglioSelected;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        /// <summary>
        /// The same instance is passed to the three detail view models, so they work on the context
        /// this view model saves.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();
        
        public RischiViewModel()
        {
            BackgroundColor = new SolidColorBrush(App.AnagraficheBackColor);
            DisplayName = "Rischi";
            OpenOnce = true;
            VisualizzaSoloAttivi = true;
            DettaglioCorsi = new RischiCorsiViewModel(db, this);
            DettaglioDPI = new RischiDPIViewModel(db, this);
            DettaglioSorveglianzaSanitaria = new RischiSSViewModel(db, this);
            // VisualizzaSoloAttivi must be set before this call, because the load reads
            // _visualizzaSoloAttivi.
            CaricaRischi();
            // Paired with the unsubscribe in CleanupBeforeClose; from here on
            // DocumentoRischioChanged may be called to reload the list.
            ModelGlobals.Instance.SubscribeDocumentoRischioChangedNotification(this);
        }

        private void New()
        {
            try
            {
                CurrentRischio = new rischi();
                // Switches to the detail page so that the new record can be filled in.
                DettaglioSelected = true;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuova anagrafica rischio", ex);
            }
        }

        public RischiCorsiViewModel DettaglioCorsi { get; set; }

        public RischiDPIViewModel DettaglioDPI { get; set; }

        public RischiSSViewModel DettaglioSorveglianzaSanitaria { get; set; }

        /// <summary>
        /// As an async void method it is not awaited by the constructor, so LstRischi stays null
        /// until the first load finishes, and its errors are handled here instead of reaching the
        /// caller.
        /// </summary>
        private async void CaricaRischi()
        {
            try
            {
                IsBusy = true;
                // The work is queued on the current dispatcher at Background priority, so the busy
                // state set above can be shown first; the repository call still runs on that
                // dispatcher's thread, not on a worker.
                await Dispatcher.CurrentDispatcher.InvokeAsync(() =>
                {
                    try
                    {
                        // All risks are read, and when the filter is on the inactive ones are
                        // dropped in memory; with the filter on and no active risks the result is
                        // an empty list, not null.
                        IList<rischi> elencoRischi = RischiRepository.Get(db, false);
                        if (_visualizzaSoloAttivi) { elencoRischi = elencoRischi.Where(x => x.attivo).ToList(); }
                        // The collection is built once the busy message has been drawn and is only
                        // announced to the view after the await returns.
                        _lstRischi = new ObservableCollection<rischi>(elencoRischi);
                    }
                    catch (Exception ex)
                    {
                        HandleError(this, "Errore caricamento rischi", ex);
                    }
                }, DispatcherPriority.Background);
                // Raised after the await so the view picks up the new collection; if the load
                // failed inside the callback, _lstRischi keeps its earlier value and is announced
                // anyway.
                OnPropertyChanged(this.NameOf(p => p.LstRischi));
                IsBusy = false;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore caricamento rischi", ex);
            }
        }

        /// <summary>
        /// There is no lazy load here, unlike the other registries: the value is whatever the last
        /// CaricaRischi produced.
        /// </summary>
        public ObservableCollection<rischi> LstRischi
        {
            get
            {
                return _lstRischi;
            }
        }

        private bool _visualizzaSoloAttivi;

        public bool VisualizzaSoloAttivi
        {
            get { return _visualizzaSoloAttivi; }
            // Changing the filter does not reload anything; it takes effect at the next
            // CaricaRischi.
            set { _visualizzaSoloAttivi = value; OnPropertyChanged(this.NameOf(p => p.VisualizzaSoloAttivi)); }
        }

        public bool IsBusy {
            get { return _isBusy; }
            set { _isBusy = value; OnPropertyChanged(this.NameOf(p => p.IsBusy)); }
        }

        public bool ElencoSelected
        {
            get { return _elencoSelected; }
            set { _elencoSelected = value; OnPropertyChanged(this.NameOf(p => p.ElencoSelected)); }
        }

        public bool DettaglioSelected
        {
            get { return _dettaglioSelected; }
            set { _dettaglioSelected = value; OnPropertyChanged(this.NameOf(p => p.DettaglioSelected)); }
        }

        public rischi CurrentRischio
        {
            get
            {
                return _currentRischio;
            }
            set
            {
                _currentRischio = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentRischio));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
                // A null selection always brings the list page forward, so a successful Save,
                // Delete or Undo and every document change return to the list.
                if (_currentRischio == null)
                {
                    ElencoSelected = true;
                }
            }
        }

        /// <summary>
        /// The selection is cleared before the reload, so the detail page no longer shows a record
        /// from the list being replaced.
        /// </summary>
        public void DocumentoRischioChanged()
        {
            CurrentRischio = null;
            CaricaRischi();
        }

        public override void CleanupBeforeClose()
        {
            // The unsubscribe comes before the base cleanup, so no further change notification
            // reaches this closed workspace.
            ModelGlobals.Instance.UnSubscribeDocumentoRischioChangedNotification(this);
            base.CleanupBeforeClose();
        }

        public bool FieldsEnabled { get { return _currentRischio != null; } }

        private void Save()
        {
            try
            {
                // An invalid risk is neither added nor saved and stays selected.
                if (_currentRischio.IsValid())
                {
                    // Only a risk that was never stored, with id 0, is added; edits to a loaded
                    // risk are written by SaveChanges alone.
                    if (CurrentRischio.id == 0)
                    {
                        RischiRepository.Add(db, _currentRischio);
                        // The guard keeps the new risk listed once when a failed save is retried.
                        if (!LstRischi.Contains(_currentRischio)) LstRischi.Add(_currentRischio);
                    }
                    db.SaveChanges();
                    CurrentRischio = null;
                    // The confirmation appears only after both the save and the clearing of the
                    // selection have succeeded.
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                // A new risk that could not be stored leaves the context, so no later save inserts
                // it; it stays listed and selected, and the next Save adds it again.
                if (_currentRischio.id == 0) { db.Undo(_currentRischio); }
                HandleError(this, "Errore salvataggio anagrafica rischio", ex);
            }
        }

        private void Delete()
        {
            try
            {
                if (AskQuestion("Eliminare l'anagrafica del rischio selezionato?") == MessageBoxResult.Yes)
                {
                    RischiRepository.Delete(db, _currentRischio);
                    db.SaveChanges();
                    // The entry is removed from the list only after SaveChanges succeeds, so a
                    // failed delete leaves it listed.
                    LstRischi.Remove(_currentRischio);
                    CurrentRischio = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione anagrafica rischio", ex);
                // After the error, Undo passes the risk to db.Undo, clears the selection and so
                // returns to the list page.
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // Only the context is asked to undo the risk; the list is left as it is.
                db.Undo(_currentRischio);
                CurrentRischio = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche anagrafica rischio", ex);
            }
        }

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null) { _newCommand = new RelayCommand(param => New()); }
                return _newCommand;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                // Enabled only while a risk is selected; New has no such condition.
                if (_saveCommand == null) { _saveCommand = new RelayCommand(param => Save(), param => _currentRischio != null); }
                return _saveCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null) { _deleteCommand = new RelayCommand(param => Delete(), param => _currentRischio != null); }
                return _deleteCommand;
            }
        }

        public ICommand UndoCommand
        {
            get
            {
                if (_undoCommand == null) { _undoCommand = new RelayCommand(param => Undo(), param => _currentRischio != null); }
                return _undoCommand;
            }
        }
    }
}
