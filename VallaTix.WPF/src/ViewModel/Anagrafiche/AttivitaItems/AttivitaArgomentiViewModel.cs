/*
 * Lets the user link topics to the activity selected in the parent AttivitaViewModel, and save,
 * delete or revert those links, through the TELLEZAModel context passed in. The bound list of
 * links loads lazily from AttivitaRepository and is dropped whenever the parent announces a new
 * CurrentAttivita, so the next read reloads it for that activity. New links are chosen in a modal
 * popup filled with the topics of the courses in the parent's DettaglioCorsi. The popup's
 * completion event creates those links and commits them with one SaveChanges. Save, Delete and
 * Undo work on CurrentItem and clear it when they finish.
 */
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using VallaTix.DAL.Repository.Anagrafiche;
using VallaTix.WPF.ViewModel.Popup;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace VallaTix.WPF.ViewModel.Anagrafiche.AttivitaItems
{
    public class AttivitaArgomentiViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Context received from the creator and handed to the popup view model, so the topics it
        /// loads and the links made here are tracked by the same context.
        /// </summary>
        private TELLEZAModel _db;
        private AttivitaViewModel _parent;
        private attivita_elenco_argomenti _currentItem;
        private bool _isSelected;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        /// <summary>
        /// Cache behind LstArgomentiAttivita; null means it is loaded again, for the parent's
        /// current activity, on the next read.
        /// </summary>
        private ObservableCollection<attivita_elenco_argomenti> _lstArgomentiAttivita;

        #endregion

        public AttivitaArgomentiViewModel(TELLEZAModel db, AttivitaViewModel parent)
        {
            _db = db;
            _parent = parent;
            // This subscription keeps the link list in step with the parent's selection.
            _parent.PropertyChanged += _parent_PropertyChanged;
        }

        private void _parent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == _parent.NameOf(p=> p.CurrentAttivita))
            {
                // Clearing the cache before announcing the property makes bindings call the getter
                // again, which reloads from the repository for the new activity.
                _lstArgomentiAttivita = null;
                OnPropertyChanged(this.NameOf(p => p.LstArgomentiAttivita));
            }
        }

        #region Methods

        private void New()
        {
            try
            {
                ArgomentiViewModel popupVM = new ArgomentiViewModel(_db);
                View.Popup.ArgomentiView popup = new View.Popup.ArgomentiView();
                // Emptied first so the popup offers only topics of this activity's courses; for
                // example, two courses with three and two topics give five rows.
                popupVM.LstArgomenti.Clear();
                foreach (var corso in _parent.DettaglioCorsi.LstCorsiAttivita)
                {
                    foreach (var argomento in CorsiRepository.GetArgomentiByIdCorso(_db, corso.corso))
                    {
                        // Every offered topic starts unticked; the completion handler turns only
                        // ticked ones into links.
                        argomento.IsSelected = false;
                        popupVM.LstArgomenti.Add(argomento);
                    }
                }
                // Links are created in the handler, not here; ShowDialog blocks until the popup
                // window closes, and the handler calls Chiudi only after a successful commit.
                popupVM.SelezioneCompletata += popupVM_SelezioneCompletata;
                popup.DataContext = popupVM;

                popup.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore associazione nuovo argomento all'attività", ex);
            }
        }
        void popupVM_SelezioneCompletata(object sender, EventArgs e)
        {
            try
            {
                ArgomentiViewModel popupVM = sender as ArgomentiViewModel;
                // Each ticked topic becomes one link to the parent's current activity carrying
                // ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente. It is added to the
                // context and to the bound list before anything is committed.
                foreach (var argomento in popupVM.LstArgomenti.Where(x => x.IsSelected))
                {
                    var argomentoAttivita = new attivita_elenco_argomenti()
                    {
                        DettaglioAttivita = _parent.CurrentAttivita,
                        Argomento = argomento
                        ,FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente
                    };
                    AttivitaRepository.AggiungiArgomento(_db, argomentoAttivita);
                    LstArgomentiAttivita.Add(argomentoAttivita);
                }
                // One SaveChanges stores all new links together; if it throws, Chiudi is skipped
                // and the popup stays open.
                _db.SaveChanges();
                popupVM.Chiudi();
            }
            catch (Exception ex)
            {
                // Links that could not be stored leave the context and the list, so a retry adds
                // them once.
                foreach (var item in LstArgomentiAttivita.Where(x => x.Id == 0).ToList()) { _db.Undo(item); LstArgomentiAttivita.Remove(item); }
                HandleError(this, "Errore aggiunta corsi all'evento", ex);
            }
        }

        /// <summary>
        /// An item failing IsValid stays selected, and nothing is saved or reported here; after a
        /// commit the selection is cleared.
        /// </summary>
        private void Save()
        {
            try
            {
                if (_currentItem.IsValid())
                {
                    // Id 0 marks a link not yet stored, so only then is it added through the
                    // repository; an existing link only needs its tracked changes committed.
                    if (CurrentItem.Id == 0)
                    {
                        AttivitaRepository.AggiungiArgomento(_db, _currentItem);
                        // Only new links are added to the bound list; an edited one is already in
                        // it. If saving throws, the new item stays in the context and selected, so
                        // it can be corrected and saved again; the guard keeps it listed once.
                        if (!LstArgomentiAttivita.Contains(_currentItem)) LstArgomentiAttivita.Add(_currentItem);
                    }
                    _db.SaveChanges();

                    CurrentItem = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio argomento attività", ex);
            }
        }
        private void Delete()
        {
            try
            {
                if (AskQuestion("Rimuovere il argomento selezionato dall'attività?") == System.Windows.MessageBoxResult.Yes)
                {
                    AttivitaRepository.RimuoviArgomento(_db, _currentItem);
                    _db.SaveChanges();
                    // The bound list changes only after the removal has been committed.
                    LstArgomentiAttivita.Remove(_currentItem);

                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione argomento attività", ex);
                // After a failed removal the item is passed to _db.Undo and the selection cleared.
                Undo();
            }
        }
        /// <summary>
        /// Also the recovery step of Delete; the selection is cleared only once _db.Undo returns.
        /// </summary>
        private void Undo()
        {
            try
            {
                _db.Undo(_currentItem);
                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche argomento attività", ex);
            }
        }

        #endregion

        #region Public Properties

        public AttivitaViewModel Parent { get { return _parent; } }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                this._isSelected = value;
                base.OnPropertyChanged(this.NameOf(p => p.IsSelected));
            }
        }
        /// <summary>
        /// Setting it also re-raises FieldsEnabled, which is derived from it, so edit fields follow
        /// the selection.
        /// </summary>
        public attivita_elenco_argomenti CurrentItem
        {
            get { return _currentItem; }
            set
            {
                _currentItem = value;
                base.OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                base.OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }
        /// <summary>
        /// Loaded on first read after a reset; stays null while the parent has no CurrentAttivita,
        /// so code that adds or removes links assumes an activity is selected.
        /// </summary>
        public ObservableCollection<attivita_elenco_argomenti> LstArgomentiAttivita
        {
            get
            {
                if (_lstArgomentiAttivita == null && _parent.CurrentAttivita != null)
                    _lstArgomentiAttivita = new ObservableCollection<attivita_elenco_argomenti>(AttivitaRepository.GetArgomenti(_db, _parent.CurrentAttivita.id));

                return _lstArgomentiAttivita;
            }
        }
        public bool FieldsEnabled
        {
            get { return _currentItem != null; }
        }

        #endregion

        #region Commands

        /// <summary>
        /// New has no CanExecute check and is always enabled; Save, Delete and Undo are enabled
        /// only while an item is selected. Each command is built once and reused.
        /// </summary>
        public ICommand NewCommand { get { if (_newCommand == null)
                    _newCommand = new RelayCommand(param => New());
                return _newCommand;
            } }
        public ICommand SaveCommand { get { if (_saveCommand == null) _saveCommand = new RelayCommand(param => Save(), param => _currentItem != null); return _saveCommand; } }
        public ICommand DeleteCommand { get { if (_deleteCommand == null) _deleteCommand = new RelayCommand(param => Delete(), param => _currentItem != null); return _deleteCommand; } }
        public ICommand UndoCommand { get { if (_undoCommand == null) _undoCommand = new RelayCommand(param => Undo(), param => _currentItem != null); return _undoCommand; } }

        #endregion
    }
}
