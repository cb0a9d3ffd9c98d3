/*
 * Manages the courses linked to the training event held by the parent view model. A CurrentEvento
 * change raised by the parent reloads LstCorsi from the repository. New opens a modal course
 * picker that builds its own list. On SelezioneCompletata, each ticked course becomes a link row,
 * added to _db and to LstCorsi. Save, Delete and Undo work on CurrentCorso through _db. Every
 * command is disabled for a read-only instance, and all but New also need a selected course.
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
    public class CorsiViewModel : ViewModelBase
    {
        #region Fields

        private TELLEZAModel _db;
        private CaricaFormazioneViewModel _parent;
        /// <summary>
        /// Selected link row; it also drives FieldsEnabled and the CanExecute of Save, Delete and
        /// Undo.
        /// </summary>
        private evento_formazione_elenco_corsi _currentCorso;
        private bool _isSelected;
        /// <summary>
        /// Left null until the parent raises its first CurrentEvento change.
        /// </summary>
        private ObservableCollection<evento_formazione_elenco_corsi> _lstCorsi;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        private bool _isReadOnly;
        #endregion

        #region Constructors
        public CorsiViewModel(TELLEZAModel db, CaricaFormazioneViewModel parent, bool isReadOnly)
        {
            _db = db;
            _parent = parent;
            _isReadOnly = isReadOnly;
            // Subscribing here is what keeps LstCorsi in step with the event selected in the
            // parent.
            _parent.PropertyChanged += _parent_PropertyChanged;
        }
        #endregion

        #region Methods
        private void New()
        {
            try
            {
                // Unlike the topic picker, this popup is not pre-filled here; its constructor only
                // receives _db.
                VallaTix.WPF.ViewModel.Popup.CorsiViewModel popupVM = new VallaTix.WPF.ViewModel.Popup.CorsiViewModel(_db);
                CorsiView popup = new CorsiView();

                // Must be attached before ShowDialog, which blocks until the popup closes.
                popupVM.SelezioneCompletata += popupVM_SelezioneCompletata;
                popup.DataContext = popupVM;
                popup.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore aggiunta corsi all'evento", ex);
            }
        }

        /// <summary>
        /// Fires from the picker. It creates one link row per ticked course for the parent's
        /// current event, then closes the picker.
        /// </summary>
        void popupVM_SelezioneCompletata(object sender, EventArgs e)
        {
            try
            {
                VallaTix.WPF.ViewModel.Popup.CorsiViewModel popupVm = sender as VallaTix.WPF.ViewModel.Popup.CorsiViewModel;
                foreach (var corso in popupVm.LstCorsi.Where(x => x.IsSelected == true))
                {
                    evento_formazione_elenco_corsi corsoEvento = new evento_formazione_elenco_corsi()
                    {
                        DettaglioEventoFormazione = _parent.CurrentEvento,
                        DettaglioCorso = corso
                    };
                    // The row is only registered in _db here. Nothing is saved until Save or
                    // Delete calls SaveChanges.
                    EventiFormazioneRepository.AggiungiCorso(_db, corsoEvento);
                    // Appended directly, so the grid shows the new course without a reload.
                    LstCorsi.Add(corsoEvento);
                }
                popupVm.Chiudi();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore aggiunta corsi all'evento", ex);
            }
        }

        private void _parent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                // Compares the raised name with the name of CurrentEvento, so other parent
                // notifications are skipped.
                if (e.PropertyName == _parent.NameOf(p => p.CurrentEvento))
                    RefreshCorsi();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore caricamento corsi evento", ex);
            }
        }

        private void RefreshCorsi()
        {
            try
            {
                // If the event is cleared, LstCorsi keeps the courses of the previous event.
                if (_parent != null && _parent.CurrentEvento != null)
                    LstCorsi = new ObservableCollection<evento_formazione_elenco_corsi>(EventiFormazioneRepository.GetCorsiEvento(_db, _parent.CurrentEvento.id));
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore caricamento allegati corso", ex);
            }
        }

        private void Save()
        {
            try
            {
                // Commits everything pending in _db, not only edits to the selected course.
                _db.SaveChanges();
                CurrentCorso = null;
                ShowInfo("Dati salvati correttamente");
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio dati", ex);
            }
        }

        /// <summary>
        /// After a Yes answer, the link is removed and saved immediately. Any other pending change
        /// in _db is committed in the same call.
        /// </summary>
        private void Delete()
        {
            try
            {
                if(AskQuestion("Rimuovere il corso selezionato dall'evento di formazione?") == System.Windows.MessageBoxResult.Yes)
                {
                    EventiFormazioneRepository.RimuoviCorso(_db,_currentCorso);
                    _db.SaveChanges();
                    // Runs only after SaveChanges succeeds, so a failed save leaves the course in
                    // the list.
                    LstCorsi.Remove(_currentCorso);
                    CurrentCorso = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione corso", ex);
            }
        }

        private void Undo()
        {
            try
            {
                // Undo on _db for the selected row. Clearing the selection afterwards disables
                // Save, Delete and Undo again.
                _db.Undo(_currentCorso);
                CurrentCorso = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche", ex);
            }
        } 
        #endregion

        #region Properties

        public ObservableCollection<evento_formazione_elenco_corsi> LstCorsi
        {
            get { return _lstCorsi; }
            set { _lstCorsi = value; OnPropertyChanged(this.NameOf(p => p.LstCorsi)); }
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
        /// Raising FieldsEnabled together with CurrentCorso keeps the bound editors enabled only
        /// while a course is selected.
        /// </summary>
        public evento_formazione_elenco_corsi CurrentCorso
        {
            get
            {
                return _currentCorso;
            }
            set
            {
                _currentCorso = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentCorso));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public bool FieldsEnabled
        {
            get
            {
                return _currentCorso != null;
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
                    // Only read-only mode blocks adding courses; no selection is required.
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
                    // Save, Delete and Undo share the same rule: a selected course and a writable
                    // instance.
                    _saveCommand = new RelayCommand(param => this.Save(), param => _currentCorso != null && !_isReadOnly);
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
                    _deleteCommand = new RelayCommand(param => this.Delete(), param => _currentCorso != null && !_isReadOnly);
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
                    _undoCommand = new RelayCommand(param => this.Undo(), param => _currentCorso != null && !_isReadOnly);
                }

                return _undoCommand;
            }
        }
        #endregion
    }
}
