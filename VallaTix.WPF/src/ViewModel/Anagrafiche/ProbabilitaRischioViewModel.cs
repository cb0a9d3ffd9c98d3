/*
 * Edits probabilita_rischio records through one TELLEZAModel context. New makes an unsaved object
 * with id 0. Save either adds that object to the context and the cached list, or marks an existing
 * record Modified, and then calls SaveChanges. Delete asks first, and Undo hands the record to
 * db.Undo. A successful save, delete or undo sets CurrentItem back to null, which disables the
 * fields and the Save, Delete and Undo commands.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository.Anagrafiche;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using EVNODOR.Commons.ExtensionMethods;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class ProbabilitaRischioViewModel : WorkspaceViewModel
    {
        private ObservableCollection<probabilita_rischio> _lstItems;
        private probabilita_rischio _currentItem;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;

        /// <summary>
        /// All reads and writes in this class go through this one context.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        public ProbabilitaRischioViewModel()
		{
			DisplayName = "Probabilità rischio";
            OpenOnce = true;

            BackgroundColor = new SolidColorBrush(App.AnagraficheBackColor);
		}

        #region Command Methods
        private void New()
        {
            try
            {
                // The id of 0 is what makes Save add the object rather than update it.
                CurrentItem = new probabilita_rischio();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuova probabilità rischio", ex);
            }
        }

        private void Save()
        {
            try
            {
                // An invalid record is skipped without a message and stays selected for
                // correction.
                if (_currentItem.IsValid())
                {
                    if (CurrentItem.id == 0)
                    {
                        ProbabilitaRischioRepository.Add(db, _currentItem);
                        if (!LstItems.Contains(_currentItem)) LstItems.Add(_currentItem);
                    }
                    else
                    {
                        // Marking the entity Modified makes SaveChanges write all its columns,
                        // even if the context saw no change.
                        db.Entry(_currentItem).State = System.Data.Entity.EntityState.Modified;
                    }
                    db.SaveChanges();
                    // Clearing the selection disables the fields and the commands that need a
                    // record.
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                // A new record that could not be stored leaves the context, so no later save
                // inserts it; it stays listed and selected, and the next Save adds it again.
                if (_currentItem.id == 0) { db.Undo(_currentItem); }
                HandleError(this, "Errore salvataggio probabilità rischio", ex);
            }
        }

        private void Delete()
        {
            try
            {
                if (AskQuestion("Eliminare la probabilità del rischio selezionata?") == MessageBoxResult.Yes)
                {
                    ProbabilitaRischioRepository.Delete(db, _currentItem);
                    db.SaveChanges();
                    // Removed from the grid only after SaveChanges succeeds, so a failed delete
                    // leaves the row listed.
                    LstItems.Remove(_currentItem);
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione probabilità rischio", ex);
                // After the error is shown, the record goes to db.Undo and is deselected; an error
                // there is reported separately.
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                db.Undo(CurrentItem);
                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche probabilità rischio", ex);
            }
        }
        #endregion

        public ObservableCollection<probabilita_rischio> LstItems
        {
            get
            {
                if (_lstItems == null)
                {
                    // Passes false to the repository. The list is loaded on first read and never
                    // reset, so later changes reach the grid only through the adds and removes
                    // made here.
                    _lstItems = new ObservableCollection<probabilita_rischio>(ProbabilitaRischioRepository.Get(db,false));
                }
                return _lstItems;
            }
        }

        public probabilita_rischio CurrentItem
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

        #region Command Properties
        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    _newCommand = new RelayCommand(obj => New());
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
                    // Save, Delete and Undo need a selected record. New has no CanExecute, so it
                    // is always enabled.
                    _saveCommand = new RelayCommand(obj => Save(), obj => _currentItem != null);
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
                    _deleteCommand = new RelayCommand(obj => Delete(), obj => _currentItem != null);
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
                    _undoCommand = new RelayCommand(obj => Undo(), obj => _currentItem != null);
                }
                return _undoCommand;
            }
        }
        #endregion
    }
}
