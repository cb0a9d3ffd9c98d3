/*
 * Manages the list of exam types: the user selects or creates an esame, edits it, and saves,
 * deletes or undoes it through commands bound to the view. One database context, created with the
 * view model, loads the list once and carries out every add, delete, undo and SaveChanges. Save
 * and Delete keep LstItems in step with the database by hand instead of reloading it. Each
 * successful operation clears the selection, which disables the editing fields through
 * FieldsEnabled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using VallaTix.DAL.Repository.Anagrafiche;
using EVNODOR.Commons.ExtensionMethods;
namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class EsamiViewModel : WorkspaceViewModel
    {
        #region Fields

        ObservableCollection<esame> _lstItems;
        esame _currentItem;
        RelayCommand _newCommand;
        RelayCommand _saveCommand;
        RelayCommand _deleteCommand;
        RelayCommand _undoCommand;

        /// <summary>
        /// Owned by this view model alone; LstItems and every command share it, so any SaveChanges
        /// writes all pending changes it holds.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        #endregion // Fields

        #region Constructors

        public EsamiViewModel()
        {
            DisplayName = "Tipologie esami";
            OpenOnce = true;
            BackgroundColor = new System.Windows.Media.SolidColorBrush(App.AnagraficheBackColor);
        }

        #endregion // Constructors

        #region private methods

        private void New()
        {
            try
            {
                // The new exam is only selected here. It joins the context and the list when Save
                // finds its id still 0.
                CurrentItem = new esame();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuovo esame", ex);
            }
        }

        private void Save()
        {
            try
            {
                // If validation fails nothing is stored, no message is shown and the exam stays
                // selected.
                if (_currentItem.IsValid())
                {
                    if (CurrentItem.id == 0)
                    {
                        TipologieEsamiRepository.Add(db, _currentItem);
                        // The list is updated before SaveChanges; the guard keeps the exam listed
                        // once when a failed save is retried.
                        if (!LstItems.Contains(_currentItem)) LstItems.Add(_currentItem);
                    }
                    // For an existing exam nothing is added; SaveChanges writes the changes the
                    // context has recorded on it.
                    db.SaveChanges();
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                // A new exam that could not be stored leaves the context, so no later save inserts
                // it; it stays listed and selected, and the next Save adds it again.
                if (_currentItem.id == 0) { db.Undo(_currentItem); }
                HandleError(this, "Errore salvataggio", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Any answer other than Yes leaves the exam and the database unchanged.
                if (AskQuestion("Eliminare l'esame selezionato?") == System.Windows.MessageBoxResult.Yes)
                {
                    TipologieEsamiRepository.Delete(db, _currentItem);
                    db.SaveChanges();
                    // The row leaves the grid only after the database delete succeeds, so a failed
                    // delete keeps it listed.
                    LstItems.Remove(_currentItem);
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione", ex);
                // On a failed delete, Undo runs after the message and also clears the selection.
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // The list is not reloaded after undoing, so the grid keeps holding the same
                // object.
                db.Undo(_currentItem);
                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche", ex);
            }
        }

        #endregion // private methods

        #region Public Interface
        public ObservableCollection<esame> LstItems
        {
            get
            {
                if (_lstItems == null)
                {
                    // Loaded once, on first read; after that only Save and Delete change its
                    // content.
                    _lstItems = new ObservableCollection<esame>(TipologieEsamiRepository.Get(db));
                }
                return _lstItems;
            }
        }

        public esame CurrentItem
        {
            get
            {
                return _currentItem;
            }
            set
            {
                _currentItem = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                // FieldsEnabled depends on the selection, so its change is raised together with
                // CurrentItem.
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
        #endregion //Public Interface

        #region Commands

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    // New has no CanExecute, so it is always enabled and replaces the current
                    // selection.
                    _newCommand = new RelayCommand((param) => this.New());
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
                    // Save, Delete and Undo are enabled only while an exam is selected; the field
                    // is read each time the command is queried.
                    _saveCommand = new RelayCommand(
                        (param) => this.Save(),
                        (param) => _currentItem != null
                    );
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
                    _deleteCommand = new RelayCommand(
                        (param) => this.Delete(),
                        (param) => _currentItem != null
                    );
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
                    _undoCommand = new RelayCommand(
                        (param) => this.Undo(),
                        (param) => _currentItem != null
                    );
                }
                return _undoCommand;
            }
        }
        #endregion // Commands

    }
}
