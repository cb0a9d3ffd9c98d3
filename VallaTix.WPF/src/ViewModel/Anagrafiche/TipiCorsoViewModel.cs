/*
 * Manages the course-type list in a workspace opened at most once, with a database context taken
 * when the instance is built. LstTipiCorso, loaded on first read, is kept in step with the
 * database by Save and Delete. New rows are listed as they are added. Deleted rows leave the list
 * only after the delete is stored. CurrentTipoCorso is the row being edited. Save, Delete and Undo
 * clear it when they succeed, and their commands can run only while it is set.
 */
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class TipiCorsoViewModel : WorkspaceViewModel
    {
        public TipiCorsoViewModel()
        {
            // These settings describe the tab: its title, that only one instance is opened, and
            // the background brush built from App.AnagraficheBackColor.
            this.DisplayName = "Tipologie di corso";
            this.OpenOnce = true;
            this.BackgroundColor = new System.Windows.Media.SolidColorBrush(App.AnagraficheBackColor);
        }

        private ObservableCollection<tipi_corso> _lstTipiCorso;

        private tipi_corso _currentTipoCorso;

        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;

        /// <summary>
        /// The context is obtained once, while fields are initialised, and every load, add, delete,
        /// save and undo in this class goes through it.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        private void New()
        {
            try
            {
                // The new row has id 0 and is neither added to the context nor listed until Save
                // runs.
                this.CurrentTipoCorso = new tipi_corso();
            }
            catch (Exception ex) { base.HandleError(this, "Errore creazione nuova tipologia di corso", ex); }
        }

        private void Save()
        {
            try
            {
                // A row that fails validation is not saved, not reported and stays selected for
                // correction.
                if (_currentTipoCorso.IsValid())
                {
                    // An id of 0 means never stored. A new row, id 0, is added and listed before
                    // saving. A stored row, id 5, has its edits written by SaveChanges alone.
                    if (this.CurrentTipoCorso.id == 0)
                    {
                        TipiCorsoRepository.Add(db, _currentTipoCorso);
                        // The list is updated before SaveChanges; the guard keeps it listed once
                        // when a failed save is retried.
                        if (!this.LstTipiCorso.Contains(_currentTipoCorso)) this.LstTipiCorso.Add(_currentTipoCorso);
                    }
                    // If this throws for a stored row (id not 0), the catch leaves the context as
                    // it is and the row stays selected with its edits, so Save can be retried.
                    db.SaveChanges();
                    this.CurrentTipoCorso = null;
                }
            }
            catch (Exception ex)
            {
                // A new item that could not be stored leaves the context, so no later save inserts
                // it; it stays listed and selected, and the next Save adds it again.
                if (_currentTipoCorso.id == 0) { db.Undo(_currentTipoCorso); }
                base.HandleError(this, "Errore salvataggio tipologia di corso", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Only a Yes answer deletes; any other answer changes nothing.
                if (this.AskQuestion("Eliminare la tipologia di corso selezionato?") == MessageBoxResult.Yes)
                {
                    TipiCorsoRepository.Delete(db, _currentTipoCorso);
                    db.SaveChanges();

                    // The row leaves the list only after SaveChanges succeeds. If the delete
                    // throws, the list is untouched, and Undo below reverts the row and clears the
                    // selection.
                    this.LstTipiCorso.Remove(_currentTipoCorso);
                    this.CurrentTipoCorso = null;
                }
            }
            catch (Exception ex)
            {
                base.HandleError(this, "Errore eliminazione tipologia di corso", ex);
                this.Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // The row is reverted in the context before the selection is cleared; if the
                // revert throws, the row stays selected.
                db.Undo(_currentTipoCorso);
                this.CurrentTipoCorso = null;
            }
            catch (Exception ex) { base.HandleError(this, "Errore annullamento modifiche tipologia di corso", ex); }
        }

        #region Public Properties

        public ObservableCollection<tipi_corso> LstTipiCorso
        {
            get
            {
                if (_lstTipiCorso == null)
                {
                    // Built on first read from everything TipiCorsoRepository.Get returns, with no
                    // filter or sort applied here. Save and Delete then keep it current instead of
                    // reloading it.
                    _lstTipiCorso = new ObservableCollection<tipi_corso>(TipiCorsoRepository.Get(db));
                }

                return _lstTipiCorso;
            }
        }

        /// <summary>
        /// Every set raises both notifications, with no equality check, because FieldsEnabled is
        /// derived from this field.
        /// </summary>
        public tipi_corso CurrentTipoCorso
        {
            get { return _currentTipoCorso; }
            set
            {
                _currentTipoCorso = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentTipoCorso));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public bool FieldsEnabled
        {
            get { return _currentTipoCorso != null; }
        }
        #endregion

        #region Comandi
        /// <summary>
        /// Commands are created on first read and reused. New has no CanExecute test, so it
        /// replaces any selected row without saving it.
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
        /// Save, Delete and Undo share the non-null test on _currentTipoCorso, which is what lets
        /// their methods use it unchecked.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new RelayCommand(param => this.Save(),
                                                param => this._currentTipoCorso != null);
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
                                                param => this._currentTipoCorso != null);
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
                                                param => this._currentTipoCorso != null);
                }

                return _undoCommand;
            }
        }
        #endregion
    }
}
