/*
 * Manages the employees taking part in the training event held by the parent view model. Unlike
 * the course and topic lists, LstDipendenti is loaded in the constructor and reloaded on every
 * CurrentEvento change raised by the parent. New opens a modal employee picker, and its
 * SelezioneCompletata event turns each ticked employee into a new link row in _db and the list.
 * Delete saves at once, while added rows wait for Save. Save is enabled without any selection.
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
    public class DipendentiViewModel : ViewModelBase
    {
        #region Fields

        private TELLEZAModel _db;
        private CaricaFormazioneViewModel _parent;
        private evento_formazione_elenco_dipendenti _currentDipendente;
        private bool _isSelected;
        /// <summary>
        /// Filled by the constructor when the parent already has a CurrentEvento; otherwise it
        /// stays null until one is set.
        /// </summary>
        private ObservableCollection<evento_formazione_elenco_dipendenti> _lstDipendenti;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        private bool _isReadOnly;
        #endregion

        #region Constructors
        public DipendentiViewModel(TELLEZAModel db, CaricaFormazioneViewModel parent, bool isReadOnly)
        {
            _db = db;
            _parent = parent;
            // Subscribed before the first load, so a later CurrentEvento change is also picked up.
            _parent.PropertyChanged += _parent_PropertyChanged;
            _isReadOnly = isReadOnly;
            // Loads the current event's employees right away, so the list is ready without waiting
            // for a parent notification.
            RefreshDipendenti();
        }
        #endregion

        #region Methods
        private void New()
        {
            try
            {
                VallaTix.WPF.ViewModel.Popup.DipendentiViewModel popupVM = new VallaTix.WPF.ViewModel.Popup.DipendentiViewModel(_db);
                DipendentiView popup = new DipendentiView();

                // Attached before the blocking ShowDialog call, so the selection can be received
                // while the popup is open.
                popupVM.SelezioneCompletata += popupVM_SelezioneCompletata;
                popup.DataContext = popupVM;
                popup.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore aggiunta dipendenti all'evento", ex);
            }
        }

        /// <summary>
        /// Invoked by the picker. Each ticked employee becomes a link row for the parent's current
        /// event, then the picker is asked to close.
        /// </summary>
        void popupVM_SelezioneCompletata(object sender, EventArgs e)
        {
            try
            {
                VallaTix.WPF.ViewModel.Popup.DipendentiViewModel popupVm = sender as VallaTix.WPF.ViewModel.Popup.DipendentiViewModel;
                foreach (var dipendente in popupVm.LstDipendenti.Where(x => x.IsSelected == true))
                {
                    evento_formazione_elenco_dipendenti dipendenteEvento = new evento_formazione_elenco_dipendenti()
                    {
                        EventoFormazione = _parent.CurrentEvento,
                        DettaglioDipendente = dipendente
                    };
                    // Registered in _db only. SaveChanges runs later in Save or Delete.
                    EventiFormazioneRepository.AggiungiDipendente(_db, dipendenteEvento);
                    LstDipendenti.Add(dipendenteEvento);
                }
                popupVm.Chiudi();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore aggiunta dipendenti all'evento", ex);
            }
        }

        private void Save()
        {
            try
            {
                // Commits all pending changes in _db, then clears the selection. Because
                // SaveCommand needs no selection, this can run with nothing selected.
                _db.SaveChanges();
                CurrentDipendente = null;
                ShowInfo("Dati salvati correttamente");
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio dati", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Removal is confirmed first, and only a Yes answer changes anything.
                if(AskQuestion("Rimuovere il dipendente selezionato dall'evento di formazione?") == System.Windows.MessageBoxResult.Yes)
                {
                    EventiFormazioneRepository.RimuoviDipendente(_db, _currentDipendente);
                    // Here the row leaves the list before SaveChanges runs, so if the save throws,
                    // the employee is missing from LstDipendenti until the next refresh.
                    LstDipendenti.Remove(_currentDipendente);
                    _db.SaveChanges();
                    
                    CurrentDipendente = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione dipendente", ex);
            }
        }

        private void Undo()
        {
            try
            {
                // Calls Undo on _db for the selected row, then clears the selection.
                _db.Undo(_currentDipendente);
                CurrentDipendente = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche", ex);
            }
        }

        /// <summary>
        /// No try block here; RefreshDipendenti catches and reports its own errors.
        /// </summary>
        private void _parent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == _parent.NameOf(p => p.CurrentEvento))
                RefreshDipendenti();
        }

        private void RefreshDipendenti()
        {
            try
            {
                // A null CurrentEvento leaves the current list untouched.
                if(_parent != null && _parent.CurrentEvento != null)
                    LstDipendenti = new ObservableCollection<evento_formazione_elenco_dipendenti>(EventiFormazioneRepository.GetDipendentiEvento(_db, _parent.CurrentEvento.id));
            }
            catch(Exception ex)
            {
                HandleError(this, "Errore caricamento dipendenti partecipanti all'evento di formazione", ex);
            }
        } 
        #endregion

        #region Properties

        public CaricaFormazioneViewModel Parent
        {
            get { return _parent; }
        }

        public ObservableCollection<evento_formazione_elenco_dipendenti> LstDipendenti
        {
            get { return _lstDipendenti; }
            set { _lstDipendenti = value; OnPropertyChanged(this.NameOf(p => p.LstDipendenti)); }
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

        public evento_formazione_elenco_dipendenti CurrentDipendente
        {
            get
            {
                return _currentDipendente;
            }
            set
            {
                // FieldsEnabled is announced as well, since it is computed from this field.
                _currentDipendente = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentDipendente));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public bool FieldsEnabled
        {
            get
            {
                return _currentDipendente != null;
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
                    // Unlike the other commands, Save checks only read-only mode, not whether an
                    // employee is selected.
                    _saveCommand = new RelayCommand(param => this.Save(), param => !_isReadOnly);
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
                    // Delete and Undo need a selected employee and a writable instance.
                    _deleteCommand = new RelayCommand(param => this.Delete(), param => _currentDipendente != null && !_isReadOnly);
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
                    _undoCommand = new RelayCommand(param => this.Undo(), param => _currentDipendente != null && !_isReadOnly);
                }

                return _undoCommand;
            }
        }
        #endregion
    }
}
