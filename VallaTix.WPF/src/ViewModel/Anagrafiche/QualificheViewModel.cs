/*
 * Edits the list of qualifications through a database context that the view model creates for
 * itself and keeps for its lifetime. The list is read from the repository the first time
 * LstQualifiche is read. New puts a fresh, unsaved entity in CurrentQualifica, and Save, Delete
 * and Undo all act on whatever CurrentQualifica holds. Save and Delete change the list and the
 * context only when the entity passes IsValid or the user confirms, and each clears the selection
 * when it succeeds. The Save, Delete and Undo commands and FieldsEnabled all depend on an entity
 * being selected.
 */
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
    public class QualificheViewModel : WorkspaceViewModel
    {
        private ObservableCollection<qualifiche> _lstQualifiche;
        private qualifiche _currentQualifica;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        /// <summary>
        /// The listed entities come from this context, so edits made to them through the bound
        /// fields are written only when Save calls SaveChanges.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        public QualificheViewModel()
        {
            DisplayName = "Qualifiche";
            OpenOnce = true;
        }

        private void New()
        {
            try
            {
                // The new entity is in neither the context nor the list yet; Save adds it to both
                // while its id is still 0.
                CurrentQualifica = new qualifiche();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuova qualifica", ex);
            }
        }

        private void Save()
        {
            try
            {
                // An entity that fails IsValid is not added or saved and stays selected, and
                // nothing is reported here.
                if (_currentQualifica.IsValid())
                {
                    // An id of 0 marks an entity that was never stored, so only that case is
                    // added; an existing entity was loaded through db, and SaveChanges alone
                    // writes its edits.
                    if (CurrentQualifica.id == 0)
                    {
                        QualificheRepository.Add(db, _currentQualifica);
                        // The new entity goes into the list before SaveChanges; the guard keeps it
                        // listed once when a failed save is retried.
                        if (!LstQualifiche.Contains(_currentQualifica)) LstQualifiche.Add(_currentQualifica);
                    }
                    db.SaveChanges();
                    // Clearing the selection disables the fields and the Save, Delete and Undo
                    // commands.
                    CurrentQualifica = null;
                }
            }
            catch (Exception ex)
            {
                // A new qualification that could not be stored leaves the context, so no later save
                // inserts it; it stays listed and selected, and the next Save adds it again.
                if (_currentQualifica.id == 0) { db.Undo(_currentQualifica); }
                HandleError(this, "Errore salvataggio qualifica", ex);
            }
        }

        private void Delete()
        {
            try
            {
                if (AskQuestion("Eliminare la qualifica selezionato?") == MessageBoxResult.Yes)
                {
                    // The entry is removed from the list only after SaveChanges succeeds, so a
                    // failed delete leaves it listed.
                    QualificheRepository.Delete(db, _currentQualifica);
                    db.SaveChanges();
                    LstQualifiche.Remove(_currentQualifica);
                    CurrentQualifica = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione qualifica", ex);
                // After the error is shown, Undo passes the entity to db.Undo and clears the
                // selection.
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // The list itself is not changed here; only the context is asked to undo the
                // selected entity.
                db.Undo(_currentQualifica);
                CurrentQualifica = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche qualifica", ex);
            }
        }

        public ObservableCollection<qualifiche> LstQualifiche
        {
            get
            {
                if (_lstQualifiche == null)
                {
                    // The collection is built once on first read, and later reads return the same
                    // instance, so Save and Delete keep it in step by hand.
                    _lstQualifiche = new ObservableCollection<qualifiche>(QualificheRepository.Get(db));
                }
                return _lstQualifiche;
            }
        }

        public qualifiche CurrentQualifica {
            get { return _currentQualifica; }
            set
            {
                _currentQualifica = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentQualifica));
                // FieldsEnabled is derived from the selection, so it is raised together with it.
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public bool FieldsEnabled { get { return _currentQualifica != null; } }

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null) { _newCommand = new RelayCommand(param => New()); }
                return _newCommand;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                // Enabled only while an entity is selected, whereas New has no such condition.
                if (_saveCommand == null) { _saveCommand = new RelayCommand(param => Save(), param => _currentQualifica != null); }
                return _saveCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null) { _deleteCommand = new RelayCommand(param => Delete(), param => _currentQualifica != null); }
                return _deleteCommand;
            }
        }

        public ICommand UndoCommand
        {
            get
            {
                if (_undoCommand == null) { _undoCommand = new RelayCommand(param => Undo(), param => _currentQualifica != null); }
                return _undoCommand;
            }
        }
    }
}
