/*
 * Manages the list of medical-visit types in a workspace opened at most once, with its own
 * database context taken when the instance is built. LstItems is loaded on first read and kept in
 * step by Save and Delete. Save lists new items as they are added. Delete drops items only after
 * the delete has been stored. CurrentItem is the type being edited. Save, Delete and Undo clear it
 * when they succeed, and their commands can only run while it is set.
 */
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository.Anagrafiche;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class VisiteMedicheViewModel : WorkspaceViewModel
    {
        public VisiteMedicheViewModel()
        {
            // Configures the tab: its title, a single open instance, and a background brush made
            // from App.AnagraficheBackColor.
            this.DisplayName = "Tipologie visite mediche";
            this.OpenOnce = true;
            this.BackgroundColor = new System.Windows.Media.SolidColorBrush(App.AnagraficheBackColor);
        }

        private ObservableCollection<visite_mediche> _lstItems;

        private visite_mediche _currentItem;

        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;

        /// <summary>
        /// The context is obtained once, at field initialisation, and is the one every load, add,
        /// delete, save and undo here uses.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        private void New()
        {
            try
            {
                // The new item keeps id 0 and is neither in the context nor in the list until Save
                // runs.
                this.CurrentItem = new visite_mediche();
            }
            catch (Exception ex) { base.HandleError(this, "Errore creazione nuova anagrafica", ex); }
        }

        private void Save()
        {
            try
            {
                // An item that fails validation is not saved and not reported; it stays selected
                // to be corrected.
                if (_currentItem.IsValid())
                {
                    // For example, an item from New has id 0, so it is added and listed before
                    // saving. An item already stored, say id 9, is written by SaveChanges alone.
                    if (this.CurrentItem.id == 0)
                    {
                        VisiteMedicheRepository.Add(db, _currentItem);
                        // Added to the list before SaveChanges; the guard keeps it listed once when
                        // a failed save is retried.
                        if (!this.LstItems.Contains(_currentItem)) this.LstItems.Add(_currentItem);
                    }
                    // If this throws for a stored item (id not 0), the catch reverts nothing; the
                    // item stays selected with its edits and Save can be tried again.
                    db.SaveChanges();
                    this.CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                // A new item that could not be stored leaves the context, so no later save inserts
                // it; it stays listed and selected, and the next Save adds it again.
                if (_currentItem.id == 0) { db.Undo(_currentItem); }
                base.HandleError(this, "Errore salvataggio", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Only a Yes answer proceeds; any other answer leaves everything as it was.
                if (this.AskQuestion("Eliminare la visita medica selezionata?") == MessageBoxResult.Yes)
                {
                    VisiteMedicheRepository.Delete(db, _currentItem);
                    db.SaveChanges();

                    // The list changes only after SaveChanges succeeds. On failure the item stays
                    // listed, and Undo in the catch reverts it and clears the selection.
                    this.LstItems.Remove(_currentItem);
                    this.CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                base.HandleError(this, "Errore eliminazione", ex);
                this.Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // The revert happens before the selection is cleared; if it throws, CurrentItem
                // keeps the item.
                db.Undo(_currentItem);
                this.CurrentItem = null;
            }
            catch (Exception ex) { base.HandleError(this, "Errore annullamento modifiche", ex); }
        }

        #region Public Properties

        public ObservableCollection<visite_mediche> LstItems
        {
            get
            {
                if (_lstItems == null)
                {
                    // Built on first read from all rows VisiteMedicheRepository.Get returns, with
                    // no filter or sort applied here. Save and Delete keep it current afterwards,
                    // without reloading.
                    _lstItems = new ObservableCollection<visite_mediche>(VisiteMedicheRepository.Get(db));
                }

                return _lstItems;
            }
        }

        /// <summary>
        /// Both notifications are raised on every set, including the same value, since
        /// FieldsEnabled is computed from this field.
        /// </summary>
        public visite_mediche CurrentItem
        {
            get { return _currentItem; }
            set
            {
                _currentItem = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public bool FieldsEnabled
        {
            get { return _currentItem != null; }
        }
        #endregion

        #region Comandi
        /// <summary>
        /// Commands are created on first read and reused. New is always enabled and replaces any
        /// selected item without saving it.
        /// </summary>
        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    _newCommand = new RelayCommand(param => this.New());
                }

                return _newCommand;
            }
        }

        /// <summary>
        /// Save, Delete and Undo all require a non-null _currentItem, which is what allows their
        /// methods to use it without checking.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new RelayCommand(param => this.Save(),
                                                param => this._currentItem != null);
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
                    _deleteCommand = new RelayCommand(param => this.Delete(),
                                                param => this._currentItem != null);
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
                    _undoCommand = new RelayCommand(param => this.Undo(),
                                                param => this._currentItem != null);
                }

                return _undoCommand;
            }
        }
        #endregion

    }
}
