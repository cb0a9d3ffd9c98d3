/*
 * Edits health-surveillance records through a database context owned by the view model and shared
 * with two detail view models for exams and visits. The constructor turns on the active-only
 * filter, builds the details and starts the first load; SearchCommand runs the same load again,
 * passing the current filter to the repository. New, Save, Delete and Undo act on CurrentItem. A
 * successful Save keeps the item selected and shows a confirmation, while Delete and Undo clear
 * the selection. The Save, Delete and Undo commands and FieldsEnabled depend on an item being
 * selected.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using VallaTix.DAL.Repository.Anagrafiche;
using VallaTix.WPF.ViewModel.Anagrafiche.SSItems;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class SorveglianzaSanitariaViewModel : WorkspaceViewModel
    {
        private ObservableCollection<sorveglianza_sanitaria> _lstItems;
        private sorveglianza_sanitaria _currentItem;
        private bool _isBusy;
        private bool _visualizzaSoloAttivi;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        private RelayCommand _searchCommand;
        /// <summary>
        /// The same instance goes to SSEsamiViewModel and SSVisiteViewModel, so the details work on
        /// the context that this view model saves.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();
        
        public SorveglianzaSanitariaViewModel()
        {
            BackgroundColor = new SolidColorBrush(App.AnagraficheBackColor);
            DisplayName = "Sorveglianza sanitaria";
            OpenOnce = true;
            // Set before the first load, which reads _visualizzaSoloAttivi.
            VisualizzaSoloAttivi = true;
            DettaglioEsami = new SSEsamiViewModel(db, this);
            DettaglioVisite = new SSVisiteViewModel(db, this);
            CaricaSorveglianzaSanitaria();
        }

        private void New()
        {
            try
            {
                // The new item is in neither the context nor the list yet; Save adds it to both
                // while its id is 0.
                CurrentItem = new sorveglianza_sanitaria();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuova anagrafica sorveglianza sanitaria", ex);
            }
        }

        public SSEsamiViewModel DettaglioEsami { get; set; }

        public SSVisiteViewModel DettaglioVisite { get; set; }

        /// <summary>
        /// It is async void, so the list is null until the first background load completes.
        /// </summary>
        private async void CaricaSorveglianzaSanitaria()
        {
            try
            {
                IsBusy = true;
                // Queued on the current dispatcher at Background priority so the busy state can be
                // shown first; the repository call still runs on the dispatcher's thread.
                await Dispatcher.CurrentDispatcher.InvokeAsync(() =>
                {
                    try
                    {
                        // The filter goes to the repository, so a change to VisualizzaSoloAttivi
                        // takes effect only when SearchCommand reloads.
                        _lstItems = new ObservableCollection<sorveglianza_sanitaria>(SorveglianzaSanitariaRepository.Get(db, _visualizzaSoloAttivi));
                    }
                    catch (Exception ex)
                    {
                        HandleError(this, "Errore caricamento sorveglianza sanitaria", ex);
                    }
                }, DispatcherPriority.Background);
                // Raised after the await; if the load failed inside the callback, _lstItems keeps
                // its earlier value and is announced anyway.
                OnPropertyChanged(this.NameOf(p => p.LstItems));
                IsBusy = false;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore caricamento sorveglianza sanitaria", ex);
            }
        }

        public ObservableCollection<sorveglianza_sanitaria> LstItems
        {
            get
            {
                // There is no lazy load: the value is whatever the last load produced.
                return _lstItems;
            }
        }

        public bool VisualizzaSoloAttivi
        {
            get { return _visualizzaSoloAttivi; }
            set { _visualizzaSoloAttivi = value; OnPropertyChanged(this.NameOf(p => p.VisualizzaSoloAttivi)); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; OnPropertyChanged(this.NameOf(p => p.IsBusy)); }
        }

        public sorveglianza_sanitaria CurrentItem
        {
            get
            {
                return _currentItem;
            }
            set
            {
                _currentItem = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }
        
        public bool FieldsEnabled { get { return _currentItem != null; } }

        private void Save()
        {
            try
            {
                // An invalid item is neither added nor saved and stays selected.
                if (_currentItem.IsValid())
                {
                    // Only an item never stored, with id 0, is added; edits to a loaded item are
                    // written by SaveChanges alone.
                    if (CurrentItem.id == 0)
                    {
                        SorveglianzaSanitariaRepository.Add(db, _currentItem);
                        // The new item is added to the list before SaveChanges; the guard keeps it
                        // listed once when a failed save is retried.
                        if (!LstItems.Contains(_currentItem)) LstItems.Add(_currentItem);
                    }
                    db.SaveChanges();
                    // Unlike Delete and Undo, a successful save leaves the item selected, so the
                    // fields stay enabled for further edits.
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                // A new item that could not be stored leaves the context, so no later save inserts
                // it; it stays listed and selected, and the next Save adds it again.
                if (_currentItem.id == 0) { db.Undo(_currentItem); }
                HandleError(this, "Errore salvataggio anagrafica sorveglianza sanitaria", ex);
            }
        }

        private void Delete()
        {
            try
            {
                if (AskQuestion("Eliminare l'anagrafica della sorveglianza sanitaria selezionata?") == MessageBoxResult.Yes)
                {
                    SorveglianzaSanitariaRepository.Delete(db, _currentItem);
                    db.SaveChanges();
                    // The entry is removed from the list only after SaveChanges succeeds, so a
                    // failed delete leaves it listed.
                    LstItems.Remove(_currentItem);
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione anagrafica sorveglianza sanitaria", ex);
                // After the error is shown, Undo passes the item to db.Undo and clears the
                // selection.
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // Only the context is asked to undo the item; the list is left as it is.
                db.Undo(_currentItem);
                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche anagrafica sorveglianza sanitaria", ex);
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
                // Enabled only while an item is selected; New has no such condition.
                if (_saveCommand == null) { _saveCommand = new RelayCommand(param => Save(), param => _currentItem != null); }
                return _saveCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null) { _deleteCommand = new RelayCommand(param => Delete(), param => _currentItem != null); }
                return _deleteCommand;
            }
        }

        public ICommand UndoCommand
        {
            get
            {
                if (_undoCommand == null) { _undoCommand = new RelayCommand(param => Undo(), param => _currentItem != null); }
                return _undoCommand;
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                // Has no enable condition; each run replaces and announces the whole collection
                // and leaves CurrentItem as it is.
                if (_searchCommand == null) { _searchCommand = new RelayCommand(param => CaricaSorveglianzaSanitaria()); }
                return _searchCommand;
            }
        }
    }
}
