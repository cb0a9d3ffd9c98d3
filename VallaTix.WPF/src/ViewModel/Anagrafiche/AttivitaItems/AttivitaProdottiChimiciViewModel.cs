/*
 * Manages the links between chemical products and the activity selected in the parent view model,
 * and lets the user create, save, remove or revert one link at a time. LstAssociazioni is loaded
 * lazily from the repository for the parent's current activity. It is dropped whenever that
 * activity changes, so the next binding read reloads it. CurrentItem holds the link being edited:
 * New creates it unsaved, Save inserts it when its id is 0 and then commits, Delete removes and
 * commits, and Undo reverts it. Each of these ends by clearing CurrentItem. LstItems supplies the
 * chemical products offered for selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VallaTix.DAL.Model;
using System.Windows.Input;
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;

namespace VallaTix.WPF.ViewModel.Anagrafiche.AttivitaItems
{
    /// <summary>
    /// View model for the chemical products linked to the parent's current activity, sharing the
    /// parent's TELLEZAModel context so that saves and undos act on the same tracked entities.
    /// </summary>
    public class AttivitaProdottiChimiciViewModel : ViewModelBase
    {

        #region Fields

        private TELLEZAModel _db;
        private AttivitaViewModel _parent;

        private attivita_elenco_prodotti_chimici _currentItem;
        private bool _isSelected;

        private IList<prodotti_chimici> _lstItems;

        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;

        private ObservableCollection<attivita_elenco_prodotti_chimici> _lstAssociazioni;

        #endregion

        #region Constructor

        public AttivitaProdottiChimiciViewModel(TELLEZAModel db, AttivitaViewModel parent)
        {
            _db = db;
            _parent = parent;
            // Subscribing keeps LstAssociazioni in step with whichever activity the parent
            // selects; see _parent_PropertyChanged.
            _parent.PropertyChanged += _parent_PropertyChanged;
        }

        #endregion

        #region EventHandlers

        private void _parent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of CurrentAttivita matters. The list is set to null instead of being
            // reloaded here, and the notification makes bound views read LstAssociazioni again,
            // which rebuilds it for the new activity. CurrentItem is left as it is.
            if (e.PropertyName == this._parent.NameOf(p => p.CurrentAttivita))
            {
                _lstAssociazioni = null;
                OnPropertyChanged(this.NameOf(p => p.LstAssociazioni));
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The new link is not handed to the context or the list here; Save recognises it by its id
        /// of 0 and passes it to the repository then.
        /// </summary>
        private void New()
        {
            try
            {
                // inizializzazioni associazione di default

                CurrentItem = new attivita_elenco_prodotti_chimici()
                {
                    Attivita = _parent.CurrentAttivita
                };

            }
            catch (Exception ex)
            {
                HandleError(this, "Errore associazione nuovo prodotto chimico all'attività", ex);
            }
        }

        private void Save()
        {
            try
            {
                // When IsValid returns false, nothing is saved, no message is shown here, and the
                // item stays selected for correction.
                if (_currentItem.IsValid())
                {
                    if (CurrentItem.id == 0) // inserimento nuovo
                    {
                        DAL.Repository.Anagrafiche.AttivitaRepository.AggiungiProdottoChimico(_db, _currentItem);
                        // The new link is added to the displayed list by hand because the list is
                        // loaded once and not re-queried after a save. If saving throws, the new
                        // item stays in the context and selected, so it can be corrected and saved
                        // again; the guard keeps it listed once.
                        if (!LstAssociazioni.Contains(_currentItem)) LstAssociazioni.Add(_currentItem);
                    }
                    // SaveChanges commits all pending changes in the context shared with the
                    // parent, so for an existing link (id not 0) this call alone persists the
                    // edits made through the bound fields.
                    _db.SaveChanges();
                    // Clearing the selection disables the editing fields and makes Save, Delete
                    // and Undo report that they cannot execute until another link is picked or New
                    // is used.
                    CurrentItem = null;
                    ShowInfo("Dati salvati correttamente");
                }

            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio relazione prodotto chimico / attività", ex);
            }
        }

        private void Delete()
        {
            try
            {
                if (AskQuestion("Rimuovere il prodotto chimico selezionato dall'attività?") == System.Windows.MessageBoxResult.Yes)
                {
                    // The link leaves the displayed list only after SaveChanges succeeds. On
                    // failure it stays listed, and the catch calls Undo to revert the pending
                    // removal in the context.
                    DAL.Repository.Anagrafiche.AttivitaRepository.RimuoviProdottoChimico(_db, _currentItem);
                    _db.SaveChanges();
                    LstAssociazioni.Remove(_currentItem);
                    CurrentItem = null;
                }

            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione relazione prodotto chimico / attività", ex);
                // Undo reverts _currentItem and clears the selection; if Undo itself throws, its
                // own handler reports that second error.
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // Reached both from the Undo command and after a failed delete.
                _db.Undo(_currentItem);
                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche relazione prodotto chimico / attività", ex);
            }
        }

        #endregion

        #region Properties

        public AttivitaViewModel Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Restituisce la lista degli items da visualizzare.
        /// </summary>
        public IList<prodotti_chimici> LstItems
        {
            get
            {
                if (_lstItems == null)
                    _lstItems = DAL.Repository.Anagrafiche.ProdottiChimiciRepository.Get(_db, true).ToList();
                return _lstItems;
            }
        }

        /// <summary>
        /// True se l'elemento è selezionato
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged(this.NameOf(p => p.IsSelected));
            }
        }

        /// <summary>
        /// Associazione prodotto chimico / attività correntemente selezionata.
        /// </summary>
        public attivita_elenco_prodotti_chimici CurrentItem
        {
            get { return _currentItem; }
            set
            {
                _currentItem = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                // FieldsEnabled is derived from _currentItem, so it must be notified on every
                // change of CurrentItem or the editing fields would stay in their old state.
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        /// <summary>
        /// Elenco prodotti chimici associati all'attività corrente.
        /// </summary>
        public ObservableCollection<attivita_elenco_prodotti_chimici> LstAssociazioni
        {
            get
            {
                // Returns null while the parent has no current activity. Once built, the same
                // collection instance receives the items that Save adds and Delete removes.
                if (_lstAssociazioni == null && _parent.CurrentAttivita != null)
                    _lstAssociazioni = new ObservableCollection<attivita_elenco_prodotti_chimici>(DAL.Repository.Anagrafiche.AttivitaRepository.GetProdottiChimici(_db, _parent.CurrentAttivita.id));
                return _lstAssociazioni;
            }
        }

        /// <summary>
        /// True se la relazione con il prodotto chimico corrente possono essere editati
        /// </summary>
        public bool FieldsEnabled
        {
            get { return _currentItem != null; }
        }

        #endregion

        #region Commands

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                    _newCommand = new RelayCommand(param => this.New());
                return _newCommand;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                    _saveCommand = new RelayCommand(param => this.Save(),
                        param => this._currentItem != null);
                return _saveCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                    _deleteCommand = new RelayCommand(param => this.Delete(),
                        param => this._currentItem != null);
                return _deleteCommand;
            }
        }

        public ICommand UndoCommand
        {
            get
            {
                if (_undoCommand == null)
                    _undoCommand = new RelayCommand(param => this.Undo(),
                        param => this._currentItem != null);
                return _undoCommand;
            }
        }

        #endregion

    }
}
