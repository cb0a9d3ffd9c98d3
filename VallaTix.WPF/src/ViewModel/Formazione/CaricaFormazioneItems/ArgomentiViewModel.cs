/*
 * Manages the topics linked to the training event that the parent view model currently holds. When
 * the parent raises a change of CurrentEvento, LstArgomenti is reloaded from the repository. New
 * opens a modal picker filled with the topics of every course in the parent's course list. The
 * picker's SelezioneCompletata event turns each ticked topic into a new link row, registered in
 * _db and appended to LstArgomenti. Save, Delete and Undo then act on CurrentArgomento through the
 * same _db, and all four commands are disabled when the instance is built read-only.
 */
using VallaTix.DAL.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using EVNODOR.WPFUtils.ViewModel;
using EVNODOR.WPFUtils.Common;
using System.Windows.Input;
using System.Collections.ObjectModel;
using VallaTix.DAL.Repository;
using VallaTix.WPF.ViewModel.Popup;
using VallaTix.WPF.View.Popup;
using EVNODOR.Commons.ExtensionMethods;

namespace VallaTix.WPF.ViewModel.Formazione.CaricaFormazioneItems
{
    public class ArgomentiViewModel : ViewModelBase
    {
        #region Fields

        private TELLEZAModel _db;
        private CaricaFormazioneViewModel _parent;
        /// <summary>
        /// Row chosen in the grid; Save, Delete and Undo work on it and are only enabled while it
        /// is non-null.
        /// </summary>
        private evento_formazione_elenco_argomenti _currentArgomento;
        private bool _isSelected;
        /// <summary>
        /// Stays null until the parent first raises a CurrentEvento change, because the constructor
        /// does not load it.
        /// </summary>
        private ObservableCollection<evento_formazione_elenco_argomenti> _lstArgomenti;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        /// <summary>
        /// Fixed at construction; every command's CanExecute checks it, so a read-only instance can
        /// never add, save, delete or undo.
        /// </summary>
        private bool _isReadOnly;
        #endregion

        #region Constructors
        public ArgomentiViewModel(TELLEZAModel db, CaricaFormazioneViewModel parent, bool isReadOnly)
        {
            _db = db;
            _parent = parent;
            _isReadOnly = isReadOnly;
            // Links this instance to the parent, so any later change of CurrentEvento reloads the
            // topic list.
            _parent.PropertyChanged += _parent_PropertyChanged;
        }
        #endregion

        #region Methods
        private void New()
        {
            try
            {
                VallaTix.WPF.ViewModel.Popup.ArgomentiViewModel popupVM = new VallaTix.WPF.ViewModel.Popup.ArgomentiViewModel(_db);
                ArgomentiView popup = new ArgomentiView();
                // The picker starts with an empty list; it is filled only with topics of the
                // courses already attached to the event.
                popupVM.LstArgomenti.Clear();
                // A topic returned for two courses is added twice, because no de-duplication is
                // done here.
                foreach (var corso in _parent.DettaglioCorsi.LstCorsi)
                {
                    foreach (var argomento in CorsiRepository.GetArgomentiByIdCorso(_db, corso.corso))
                    {
                        // Clears any tick left from an earlier opening, since the picker shows its
                        // choices through this flag.
                        argomento.IsSelected = false;
                        popupVM.LstArgomenti.Add(argomento);
                    }
                }                
                // Subscribed before ShowDialog, because ShowDialog blocks until the picker window
                // closes.
                popupVM.SelezioneCompletata += popupVM_SelezioneCompletata;
                popup.DataContext = popupVM;
                popup.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore aggiunta argomenti all'evento", ex);
            }
        }

        /// <summary>
        /// Runs while the picker is still open. It copies each ticked topic into the event as a new
        /// link row, then asks the picker to close.
        /// </summary>
        void popupVM_SelezioneCompletata(object sender, EventArgs e)
        {
            try
            {
                VallaTix.WPF.ViewModel.Popup.ArgomentiViewModel popupVm = sender as VallaTix.WPF.ViewModel.Popup.ArgomentiViewModel;
                // For example, with three of five topics ticked, three new rows are added to _db
                // and to LstArgomenti.
                foreach (var argomento in popupVm.LstArgomenti.Where(x => x.IsSelected == true))
                {
                    evento_formazione_elenco_argomenti argomentoEvento = new evento_formazione_elenco_argomenti()
                    {
                        EventoFormazione = _parent.CurrentEvento,
                        Argomento = argomento
                    };
                    // This handler never calls SaveChanges; the new rows reach the database on the
                    // next Save or Delete.
                    EventiFormazioneRepository.AggiungiArgomento(_db, argomentoEvento);
                    LstArgomenti.Add(argomentoEvento);
                }
                popupVm.Chiudi();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore aggiunta corsi all'evento", ex);
            }
        }

        /// <summary>
        /// Only a CurrentEvento change matters here; every other parent property is ignored.
        /// </summary>
        private void _parent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == _parent.NameOf(p => p.CurrentEvento))
                    RefreshArgomenti();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore caricamento corsi evento", ex);
            }
        }

        private void RefreshArgomenti()
        {
            try
            {
                // When CurrentEvento becomes null, the previous list is kept rather than cleared.
                if (_parent != null && _parent.CurrentEvento != null)
                    LstArgomenti = new ObservableCollection<evento_formazione_elenco_argomenti>(EventiFormazioneRepository.GetArgomentiEvento(_db, _parent.CurrentEvento.id));
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore caricamento allegati argomento", ex);
            }
        }

        private void Save()
        {
            try
            {
                // Persists every pending change tracked by _db, including topics added through the
                // picker, then drops the selection.
                _db.SaveChanges();
                CurrentArgomento = null;
                ShowInfo("Dati salvati correttamente");
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio dati", ex);
            }
        }

        /// <summary>
        /// Asks for confirmation, then removes the link row and saves at once, so it does not wait
        /// for the Save command.
        /// </summary>
        private void Delete()
        {
            try
            {
                if(AskQuestion("Rimuovere l'argomento selezionato dall'evento di formazione?") == System.Windows.MessageBoxResult.Yes)
                {
                    EventiFormazioneRepository.RimuoviArgomento(_db,_currentArgomento);
                    // The list is updated only after a successful save; if saving throws, the row
                    // stays visible and the error is reported.
                    _db.SaveChanges();
                    LstArgomenti.Remove(_currentArgomento);
                    CurrentArgomento = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione argomento", ex);
            }
        }

        /// <summary>
        /// Calls Undo on _db for the selected row, then clears the selection so that the commands
        /// that need one are disabled.
        /// </summary>
        private void Undo()
        {
            try
            {
                _db.Undo(_currentArgomento);
                CurrentArgomento = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche", ex);
            }
        } 
        #endregion

        #region Properties

        public ObservableCollection<evento_formazione_elenco_argomenti> LstArgomenti
        {
            get { return _lstArgomenti; }
            set { _lstArgomenti = value; OnPropertyChanged(this.NameOf(p => p.LstArgomenti)); }
        }

        public CaricaFormazioneViewModel Parent
        {
            get { return _parent; }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                OnPropertyChanged(this.NameOf(p => p.IsSelected));
            }
        }

        /// <summary>
        /// The setter also announces FieldsEnabled, because that value is derived from this field
        /// and has no setter of its own.
        /// </summary>
        public evento_formazione_elenco_argomenti CurrentArgomento
        {
            get
            {
                return _currentArgomento;
            }
            set
            {
                _currentArgomento = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentArgomento));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public bool FieldsEnabled
        {
            get
            {
                return _currentArgomento != null;
            }
        }

        
        #endregion

        #region Commands
        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    // New needs no selection; it is only blocked when the instance is read-only.
                    _newCommand = new RelayCommand(param => this.New(), param => !_isReadOnly);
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
                    _saveCommand = new RelayCommand(param => this.Save(), param => _currentArgomento != null && !_isReadOnly);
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
                    _deleteCommand = new RelayCommand(param => this.Delete(), param => _currentArgomento != null && !_isReadOnly);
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
                    _undoCommand = new RelayCommand(param => this.Undo(), param => _currentArgomento != null && !_isReadOnly);
                }

                return _undoCommand;
            }
        }
        #endregion
    }
}
