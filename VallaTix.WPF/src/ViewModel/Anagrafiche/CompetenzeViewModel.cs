/*
 * Edits the competence register: a lazily loaded list, one selected competence, and New, Save,
 * Delete and Undo commands working through a single data context owned by the view model. New
 * creates an unsaved record with id 0, Save adds such a record to the context and the list and
 * then writes all pending changes, Delete removes the record after confirmation, and Undo discards
 * its edits. Save, Delete and Undo clear the selection when they succeed. It has no child lists
 * and no document change subscription, so the list is loaded once per instance.
 */
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class CompetenzeViewModel : WorkspaceViewModel
    {
        /// <summary>
        /// One context per view model, used for loading, adding, deleting and saving.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        public CompetenzeViewModel()
        {
            this.DisplayName = "Competenze";
            this.OpenOnce = true;
            this.BackgroundColor = new System.Windows.Media.SolidColorBrush(App.AnagraficheBackColor);
        }

        #region Private members
        /// <summary>
        /// Loaded on first read and never reset, so changes made elsewhere show only in a new
        /// instance of this view model.
        /// </summary>
        private ObservableCollection<competenze> _lstCompetenze;
        private competenze _currentCompetenza;

        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        #endregion

        private void New()
        {
            try
            {
                // id 0 marks it new; it enters the context and the list only in Save.
                CurrentCompetenza = new competenze();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuova competenza", ex);
            }
        }

        private void Save()
        {
            try
            {
                // An invalid record is neither written nor deselected, so the user can correct it.
                if (_currentCompetenza.IsValid())
                {
                    if (CurrentCompetenza.id == 0)
                    {
                        CompetenzeRepository.Add(db, _currentCompetenza);

                        // Listed before SaveChanges; the guard keeps it listed once when a failed
                        // save is retried.
                        if (!LstCompetenze.Contains(_currentCompetenza)) LstCompetenze.Add(_currentCompetenza);
                    }

                    db.SaveChanges();

                    // The selection is cleared only after a successful write.
                    CurrentCompetenza = null;
                }
            }
            catch (Exception ex)
            {
                // A new competence that could not be stored leaves the context, so no later save
                // inserts it; it stays listed and selected, and the next Save adds it again.
                if (_currentCompetenza.id == 0) { db.Undo(_currentCompetenza); }
                HandleError(this, "Errore salvataggio competenza", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Only a Yes answer deletes.
                if (AskQuestion("Eliminare la competenza selezionato?") == MessageBoxResult.Yes)
                {
                    CompetenzeRepository.Delete(db, _currentCompetenza);
                    db.SaveChanges();

                    // The row leaves the list only after the delete is saved.
                    LstCompetenze.Remove(_currentCompetenza);
                    CurrentCompetenza = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione competenza", ex);
                // After the error is reported, Undo runs db.Undo on the record and clears the
                // selection.
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                db.Undo(_currentCompetenza);

                CurrentCompetenza = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche competenza", ex);
            }
        }

        #region Properties
        public ObservableCollection<competenze> LstCompetenze
        {
            get
            {
                if (_lstCompetenze == null)
                {
                    _lstCompetenze = new ObservableCollection<competenze>(CompetenzeRepository.Get(db, true));
                }

                return _lstCompetenze;
            }
        }
        public competenze CurrentCompetenza
        {
            get { return _currentCompetenza; }
            set
            {
                // No equality check: reassigning the same record raises both notifications again.
                _currentCompetenza = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentCompetenza));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }
        public bool FieldsEnabled
        {
            get { return _currentCompetenza != null; }
        }
        #endregion

        #region Commands
        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    // No predicate, so New is always enabled and replaces the current selection.
                    _newCommand = new RelayCommand(param => New());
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
                    // Save, Delete and Undo require a selection, since each uses
                    // _currentCompetenza without a null check.
                    _saveCommand = new RelayCommand(param => Save(), param => _currentCompetenza != null);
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
                    _deleteCommand = new RelayCommand(param => Delete(), param => _currentCompetenza != null);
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
                    _undoCommand = new RelayCommand(param => Undo(), param => _currentCompetenza != null);
                }

                return _undoCommand;
            }
        }
        #endregion

    }
}
