/*
 * Manages the mansioni assigned to the employee selected in the parent DipendentiViewModel,
 * limited to the current risk assessment document taken from ModelGlobals. A handler on the
 * parent's PropertyChanged clears the cached LstItems whenever CurrentDipendente changes, so bound
 * views fetch the new employee's assignments. New, Save, Delete and Undo act on the single
 * CurrentMansione through the context, update LstItems only after a successful save, and then
 * clear the selection. LstMansioni offers the active mansioni to choose from.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;

namespace VallaTix.WPF.ViewModel.Anagrafiche.DipendentiItems
{
    public class MansioniViewModel : ViewModelBase
    {
        private TELLEZAModel _db;
        private DipendentiViewModel _parent;
        private assegnazione_mansione _currentMansione;
        private IList<mansioni> _lstMansioni;
        private bool _isSelected;

        RelayCommand _newCommand;
        RelayCommand _saveCommand;
        RelayCommand _deleteCommand;
        RelayCommand _undoCommand;
        /// <summary>
        /// Set once in the constructor; when true, none of the four commands can execute.
        /// </summary>
        private bool _isReadOnly;

        //Constructors
        #region constructors

        // ----------------------------------------------------------------------------
        public MansioniViewModel(TELLEZAModel db, DipendentiViewModel parent, Boolean isReadOnly)
        // ----------------------------------------------------------------------------
        {
            this._db = db;
            this._parent = parent;
            this._isReadOnly = isReadOnly;
            
            // Subscribing here keeps LstItems tied to whichever employee the parent currently
            // shows.
            this._parent.PropertyChanged += _parent_PropertyChanged;
        }

        void _parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other parent property changes are ignored; only a new CurrentDipendente forces a
            // reload.
            if (e.PropertyName == _parent.NameOf(p => p.CurrentDipendente))
            {
                this.RefreshMansioni();
            }
        }
        #endregion

        //Properties
        #region properties

        // ----------------------------------------------------------------------------
        public DipendentiViewModel Parent
        // ----------------------------------------------------------------------------
        {
            get { return _parent; }
        }

        // ----------------------------------------------------------------------------
        public bool IsSelected
        // ----------------------------------------------------------------------------
        {
            get
            {
                return _isSelected;
            }
            set
            {
                this._isSelected = value;

                this.OnPropertyChanged(this.NameOf(p => p.IsSelected));
            }
        }

        // ----------------------------------------------------------------------------
        public assegnazione_mansione CurrentMansione
        // ----------------------------------------------------------------------------
        {
            get
            {
                return _currentMansione;
            }
            set
            {
                this._currentMansione = value;
                this.OnPropertyChanged(this.NameOf(p => p.CurrentMansione));
                this.OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public IList<mansioni> LstMansioni
        {
            get
            {
                if (_lstMansioni == null)
                {
                    // Read once and cached for the life of this instance; only entries with attivo
                    // set are offered.
                    _lstMansioni =  MansioniRepository
                                        .Get(_db)
                                        .Where(p => p.attivo)
                                        .ToList();
                }
                return _lstMansioni;
            }
        }

        public bool FieldsEnabled
        {
            get
            {
                return _currentMansione != null;
            }
        }
        #endregion

        //Commands
        #region commands

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    _newCommand = new RelayCommand(param => this.New(), param => (!_isReadOnly));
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
                    _saveCommand = new RelayCommand(param => this.Save(), param => _currentMansione != null && (!_isReadOnly));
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
                    _deleteCommand = new RelayCommand(param => this.Delete(), param => _currentMansione != null && (!_isReadOnly));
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
                    _undoCommand = new RelayCommand(param => this.Undo(), param => _currentMansione != null && (!_isReadOnly));
                }
                return _undoCommand;
            }
        }
        #endregion

        #region Lst Items

        private ObservableCollection<assegnazione_mansione> _lstItems;
        public ObservableCollection<assegnazione_mansione> LstItems
        {
            get
            {
                // Null while no employee is selected; otherwise it is loaded once for that
                // employee and the current document id, and kept until RefreshMansioni resets it.
                if (_lstItems == null && this._parent.CurrentDipendente != null)
                    _lstItems = new ObservableCollection<assegnazione_mansione>(DipendentiRepository.GetMansioniAssegnate(this._db, this._parent.CurrentDipendente.id, ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente));
                return _lstItems;
            }
        }
        #endregion

        //Methods
        #region methods
        void New()
        // ----------------------------------------------------------------------------
        {
            try
            {
                // The document id matches the filter of LstItems, so after saving the item belongs
                // to the list on screen.
                CurrentMansione = new assegnazione_mansione {
                    DatiDipendente = _parent.CurrentDipendente,
                    FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente
                };
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore assegnazione nuova mansione al dipendente", ex);
            }
        }

        void Save()
        // ----------------------------------------------------------------------------
        {
            try
            {
                // An invalid item is not saved and stays selected for correction.
                if (_currentMansione.IsValid())
                {
                    // The test is taken before SaveChanges, so the later list update doesn't
                    // depend on the id after the save.
                    bool isNew = CurrentMansione.id == 0;
                    
                    if (isNew) {
                        DipendentiRepository.AddMansione(_db, _currentMansione);
                    }

                    _db.SaveChanges();
                    // A new item is listed only once the save has succeeded; if SaveChanges
                    // throws, the item stays selected and unlisted, so a retry adds it just once.
                    if (isNew)
                        LstItems.Add(_currentMansione);
                    CurrentMansione = null;

                    this.ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore salvataggio mansione dipendente", ex);
            }
        }

        void Delete()
        // ----------------------------------------------------------------------------
        {
            try
            {
                if (this.AskQuestion("Rimuovere la mansione selezionata dal dipendente corrente?") == MessageBoxResult.Yes)
                {
                    DipendentiRepository.RemoveMansione(_db, _currentMansione);

                    _db.SaveChanges();
                    // The entry leaves the list only after the removal is saved; on failure Undo
                    // below reverts the item and the list is untouched.
                    LstItems.Remove(_currentMansione);
                    CurrentMansione = null;
                }
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore eliminazione mansione dipendente", ex);
                this.Undo();
            }
        }

        void Undo()
        // ----------------------------------------------------------------------------
        {
            try
            {
                // Undo of the context is handed the current item, and the selection is cleared
                // afterwards.
                _db.Undo(_currentMansione);
                CurrentMansione = null;
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore annullamento modifiche mansione dipendente", ex);
            }
        }

        internal void RefreshMansioni()
        {
            // Dropping the cache and raising LstItems makes bound views call the getter again,
            // which reloads the list for the parent's current employee.
            this._lstItems = null;
            this.OnPropertyChanged(this.NameOf(p => p.LstItems));
        }
        #endregion
    }
}
