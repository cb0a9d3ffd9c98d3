/*
 * Manages the incarichi assigned to the employee selected in the parent DipendentiViewModel,
 * limited to the current risk assessment document taken from ModelGlobals. The constructor
 * subscribes to the parent's PropertyChanged, so a change of CurrentDipendente drops the cached
 * LstItems and bound views reload it on their next read. New, Save, Delete and Undo work on the
 * single CurrentIncarico through the context, keep LstItems in step with what was added or
 * removed, and clear the selection afterwards. LstIncarichi supplies the active incarichi to
 * choose from.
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
    public class IncarichiViewModel : ViewModelBase
    {
        private TELLEZAModel _db;
        private DipendentiViewModel _parent;
        private assegnazione_incarico _currentIncarico;
        private IList<incarichi> _lstIncarichi;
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
        public IncarichiViewModel(TELLEZAModel db, DipendentiViewModel parent, Boolean isReadOnly)
        // ----------------------------------------------------------------------------
        {
            this._db = db;
            this._parent = parent;
            this._isReadOnly = isReadOnly;

            // Without this subscription LstItems would keep showing the assignments of the
            // previously selected employee.
            this._parent.PropertyChanged += _parent_PropertyChanged;
        }

        void _parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of CurrentDipendente triggers a reload; other parent properties are
            // ignored.
            if (e.PropertyName == _parent.NameOf(p => p.CurrentDipendente))
            {
                this.RefreshIncarichi();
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
        public assegnazione_incarico CurrentIncarico
        // ----------------------------------------------------------------------------
        {
            get
            {
                return _currentIncarico;
            }
            set
            {
                this._currentIncarico = value;
                this.OnPropertyChanged(this.NameOf(p => p.CurrentIncarico));
                this.OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public IList<incarichi> LstIncarichi
        {
            get
            {
                if (_lstIncarichi == null)
                {
                    // Loaded on first read and then cached for the life of this instance; entries
                    // whose attivo is false are left out.
                    _lstIncarichi = IncarichiRepository
                                        .Get(_db, true)
                                        .Where(p => p.attivo)
                                        .ToList();                  
                }
                return _lstIncarichi;
            }
        }

        public bool FieldsEnabled
        {
            get
            {
                return _currentIncarico != null ;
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
                    _saveCommand = new RelayCommand(param => this.Save(), param => _currentIncarico != null && (!_isReadOnly));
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
                    _deleteCommand = new RelayCommand(param => this.Delete(), param => _currentIncarico != null && (!_isReadOnly));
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
                    _undoCommand = new RelayCommand(param => this.Undo(), param => _currentIncarico != null && (!_isReadOnly));
                }
                return _undoCommand;
            }
        }
        #endregion

        #region Lst Items

        private ObservableCollection<assegnazione_incarico> _lstItems;
        public ObservableCollection<assegnazione_incarico> LstItems
        {
            get
            {
                // Stays null while the parent has no current employee; otherwise it is built once
                // per employee, filtered by the current document id, and kept until
                // RefreshIncarichi clears it.
                if (_lstItems == null && this._parent.CurrentDipendente != null)
                    _lstItems = new ObservableCollection<assegnazione_incarico>(DipendentiRepository.GetIncarichiAssegnati(this._db, this._parent.CurrentDipendente.id, ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente));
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
                // Takes the same document id that LstItems filters by, so a saved item belongs to
                // the list being shown.
                CurrentIncarico = new assegnazione_incarico
                {
                    DatiDipendente = _parent.CurrentDipendente,
                    FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente
                };
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore assegnazione nuovo incarico al dipendente", ex);
            }
        }

        void Save()
        // ----------------------------------------------------------------------------
        {
            try
            {
                // An invalid item gets no save and stays selected for correction.
                if (_currentIncarico.IsValid())
                {

                    // An id of 0 marks an item not stored yet, which must be added to the context
                    // and to the shown list; an existing item is already listed and only needs
                    // SaveChanges.
                    if (CurrentIncarico.id == 0)
                    {
                        DipendentiRepository.AddIncarico(_db, _currentIncarico);
                        // If saving throws, the new item stays in the context and selected, so it
                        // can be corrected and saved again; the guard keeps it listed once.
                        if (!LstItems.Contains(_currentIncarico)) LstItems.Add(_currentIncarico);
                    }

                    _db.SaveChanges();
                    // Clearing the selection after success turns off the fields and the Save,
                    // Delete and Undo commands.
                    CurrentIncarico = null;

                    this.ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore salvataggio incarico dipendente", ex);
            }
        }

        void Delete()
        // ----------------------------------------------------------------------------
        {
            try
            {
                if (this.AskQuestion("Rimuovere l'incarico selezionata dal dipendente corrente?") == MessageBoxResult.Yes)
                {
                    DipendentiRepository.RemoveIncarico(_db, _currentIncarico);

                    _db.SaveChanges();
                    // The list entry is removed only after SaveChanges succeeds; on failure the
                    // item stays listed while the Undo below reverts it in the context.
                    LstItems.Remove(_currentIncarico);
                    CurrentIncarico = null;
                }
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore eliminazione incarico dipendente", ex);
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
                _db.Undo(_currentIncarico);
                CurrentIncarico = null;
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore annullamento modifiche incarico dipendente", ex);
            }
        }

        internal void RefreshIncarichi()
        { 
            // Dropping the cache and raising LstItems makes bound views call the getter again,
            // which reloads the list for the parent's current employee.
            this._lstItems = null;
            this.OnPropertyChanged(this.NameOf(p => p.LstItems));
        }
        #endregion
    }
}
