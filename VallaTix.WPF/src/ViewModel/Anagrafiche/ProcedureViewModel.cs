/*
 * Backs a workspace for listing, creating, editing and deleting procedura records through one data
 * context owned by the instance. The constructor reads the user's permission for the feature. That
 * read-only flag, together with whether a record is selected, decides which commands are enabled.
 * Selecting or creating a record enables the editing fields. Save, Delete and Undo each end by
 * clearing the selection, and Save and Delete keep the lazily loaded list in step with what they
 * write.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using VallaTix.DAL.Helpers;
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using System.Windows;
using VallaTix.DAL.Repository;
using System.Data.Entity;
using System.Windows.Media;
using EVNODOR.WPFUtils.ViewModel;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class ProcedureViewModel : WorkspaceViewModel
    {
        #region fields
        ObservableCollection<procedura> _lstItems;
        procedura _currentItem;

        RelayCommand _newCommand;
        RelayCommand _saveCommand;
        RelayCommand _deleteCommand;
        RelayCommand _undoCommand;
        private bool _isReadOnly;

        /// <summary>
        /// Every repository call and SaveChanges in this view model goes through this one context,
        /// which is created together with the instance.
        /// </summary>
        TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();
        #endregion
        #region ctor
        public ProcedureViewModel()
        {
            DisplayName = "Procedure";
            OpenOnce = true;
            BackgroundColor = new SolidColorBrush(App.AnagraficheBackColor);
            PermissionHelperClass permission = ModelGlobals.Instance.LstPermessi.Find(x => x.FeatureCode == "AN.Procedure");
            // Find yields null when no permission entry carries this feature code. In that case
            // the user sees an error, the workspace asks to close itself, and _isReadOnly keeps
            // its default of false.
            if(permission != null)
            {
                _isReadOnly = permission.ReadOnly;
            }
            else
            {
                ShowError("Errore caricamento permessi utente");
                CloseCommand.Execute(null);
            }
        }
        #endregion
        #region methods

        private void New()
        {
            try
            {
                CurrentItem = new procedura();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuova procedura", ex);
            }
        }

        private void Save()
        {
            try
            {
                // When IsValid fails nothing is written, and the record stays selected for
                // correction.
                if (_currentItem.IsValid())
                {
                    // An id of 0 marks a record that is not yet stored, so it is added through the
                    // repository and to the list. A stored record goes straight to SaveChanges.
                    if (CurrentItem.id == 0)
                    {
                        VallaTix.DAL.Repository.Anagrafiche.ProcedureRepository.Add(db, _currentItem);
                        // The guard keeps a new record listed only once when an earlier Save of it
                        // failed after it had been added here.
                        if (!LstItems.Contains(_currentItem)) LstItems.Add(_currentItem);
                    }
                    db.SaveChanges();
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                // A new procedure that could not be stored leaves the context, so no later save
                // inserts it; it stays listed and selected, and the next Save adds it again.
                if (_currentItem.id == 0) { db.Undo(_currentItem); }
                HandleError(this, "Errore salvataggio procedura", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Any answer other than Yes leaves the record, the list and the selection as they
                // are.
                if (AskQuestion("Eliminare la procedura selezionato?") == MessageBoxResult.Yes)
                {
                    VallaTix.DAL.Repository.Anagrafiche.ProcedureRepository.Delete(db, _currentItem);
                    db.SaveChanges();
                    // The list loses the record only after SaveChanges succeeds. On failure the
                    // catch passes it to Undo, which also clears the selection.
                    LstItems.Remove(_currentItem);
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione procedura", ex);
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // Hands the selected record to db.Undo and clears the selection, which disables
                // the fields and the Save, Delete and Undo commands.
                db.Undo(_currentItem);
                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche procedura", ex);
            }
        }

        #endregion
        #region properties
        public ObservableCollection<procedura> LstItems
        {
            get
            {
                // Queried from the repository on the first read only. Afterwards Save and Delete
                // mirror their changes into this collection instead of reloading it.
                if (_lstItems == null)
                {
                    _lstItems = new ObservableCollection<procedura>(VallaTix.DAL.Repository.Anagrafiche.ProcedureRepository.Get(db));
                }
                return _lstItems;
            }
        }

        public procedura CurrentItem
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

        public bool FieldsEnabled
        {
            get
            {
                return _currentItem != null;
            }
        }
        #endregion
        #region commands

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    // Each command is built once, and its CanExecute lambda reads _isReadOnly and
                    // _currentItem every time it is queried. With a read-only permission all four
                    // commands stay disabled, so the user can only browse.
                    _newCommand = new RelayCommand((param) => New(), (param) => !_isReadOnly);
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
                    _saveCommand = new RelayCommand((param) => Save(), param => _currentItem != null && !_isReadOnly);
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
                    _deleteCommand = new RelayCommand((param) => Delete(), param => _currentItem != null && !_isReadOnly);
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
                    _undoCommand = new RelayCommand((param) => Undo(), param => _currentItem != null && !_isReadOnly);
                }
                return _undoCommand;
            }
        }
        #endregion
    }
}
