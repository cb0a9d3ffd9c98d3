/*
 * Manages the list of education titles in a workspace opened at most once, through a database
 * context taken when the instance is built. LstTitoliStudio is loaded on first read and then
 * changed in place. Save lists a new title when it is added, and Delete drops a title only once
 * the delete is stored. CurrentTitoloStudio holds the title being edited. Save, Delete and Undo
 * clear it on success, and their commands are enabled only while it is set.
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
    public class TitoliStudioViewModel : WorkspaceViewModel
    {
        public TitoliStudioViewModel()
        {
            // Sets the tab title and marks the workspace as one that is opened only once.
            this.DisplayName = "Titoli di studio";
            this.OpenOnce = true;
        }

        private ObservableCollection<titoli_studio> _lstTitoliStudio;

        private titoli_studio _currentTitoloStudio;

        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;

        /// <summary>
        /// Taken once, at field initialisation; the list load and every save, delete and undo here
        /// use this same context.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        private void New()
        {
            try
            {
                // The new title keeps id 0 and is not in the context or the list until Save
                // handles it.
                this.CurrentTitoloStudio = new titoli_studio();
            }
            catch (Exception ex) { base.HandleError(this, "Errore creazione nuovo titolo di studio", ex); }
        }

        private void Save()
        {
            try
            {
                // A title that fails validation is not saved, no message is shown, and it stays
                // selected.
                if (_currentTitoloStudio.IsValid())
                {
                    // For instance, a new title with id 0 is added to the context and the list
                    // before saving. A stored title with id 3 is saved through SaveChanges only.
                    if (this.CurrentTitoloStudio.id == 0)
                    {
                        TitoliStudioRepository.AddTitoloStudio(db, _currentTitoloStudio);
                        // The item enters the list before SaveChanges; the guard keeps it listed
                        // once when a failed save is retried.
                        if (!this.LstTitoliStudio.Contains(_currentTitoloStudio)) this.LstTitoliStudio.Add(_currentTitoloStudio);
                    }
                    // If this throws for a stored title, nothing is reverted by the catch; the
                    // title stays selected with its edits, ready for another Save.
                    db.SaveChanges();
                    this.CurrentTitoloStudio = null;
                }
            }
            catch (Exception ex)
            {
                // A new item that could not be stored leaves the context, so no later save inserts
                // it; it stays listed and selected, and the next Save adds it again.
                if (_currentTitoloStudio.id == 0) { db.Undo(_currentTitoloStudio); }
                base.HandleError(this, "Errore salvataggio titolo di studio", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Nothing is deleted unless the answer is Yes.
                if (this.AskQuestion("Eliminare il titolo di studio selezionato?") == MessageBoxResult.Yes)
                {
                    TitoliStudioRepository.DeleteTitoloStudio(db, _currentTitoloStudio);
                    db.SaveChanges();

                    // Removing from the list only after SaveChanges means a failed delete leaves
                    // the list unchanged, while Undo reverts the title and clears the selection.
                    this.LstTitoliStudio.Remove(_currentTitoloStudio);
                    this.CurrentTitoloStudio = null;
                }
            }
            catch (Exception ex)
            {
                base.HandleError(this, "Errore eliminazione titolo di studio", ex);
                this.Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // The revert runs before the selection is cleared; should it throw, the title
                // remains selected.
                db.Undo(_currentTitoloStudio);
                this.CurrentTitoloStudio = null;
            }
            catch (Exception ex) { base.HandleError(this, "Errore annullamento modifiche titolo di studio", ex); }
        }

        #region Public Properties

        public ObservableCollection<titoli_studio> LstTitoliStudio
        {
            get
            {
                if (_lstTitoliStudio == null)
                {
                    // Loaded once from GetTitoliStudio with no filter or ordering added here.
                    // Later changes come from Save and Delete, not from reloading.
                    _lstTitoliStudio = new ObservableCollection<titoli_studio>(TitoliStudioRepository.GetTitoliStudio(db));
                }

                return _lstTitoliStudio;
            }
        }

        /// <summary>
        /// The setter notifies both properties on every assignment, even of the same value, because
        /// FieldsEnabled depends on this field.
        /// </summary>
        public titoli_studio CurrentTitoloStudio
        {
            get { return _currentTitoloStudio; }
            set
            {
                _currentTitoloStudio = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentTitoloStudio));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public bool FieldsEnabled
        {
            get { return _currentTitoloStudio != null; }
        }

        #endregion

        #region Comandi
        /// <summary>
        /// Each command is created on first access and reused. New is always enabled and replaces
        /// the selection without saving it.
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
        /// The non-null CanExecute test shared by Save, Delete and Undo is the guard that lets
        /// those methods dereference _currentTitoloStudio.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new RelayCommand(param => this.Save(),
                                                param => this._currentTitoloStudio != null);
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
                                                param => this._currentTitoloStudio != null);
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
                                                param => this._currentTitoloStudio != null);
                }

                return _undoCommand;
            }
        }
        #endregion
    }
}
