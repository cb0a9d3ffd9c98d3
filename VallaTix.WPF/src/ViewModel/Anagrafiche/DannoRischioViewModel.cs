/*
 * Keeps an editable list of damage-risk entries over one database context. The list is loaded on
 * its first read, and New, Save, Delete and Undo act on the selected CurrentItem. Unlike the
 * course screen, a successful save clears the selection, an existing item is marked Modified
 * explicitly, and the commands carry no permission check.
 */
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository.Anagrafiche;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class DannoRischioViewModel : WorkspaceViewModel
    {
        #region Private members

        private ObservableCollection<danno_rischio> _lstItems;
        private danno_rischio _currentItem;
        private RelayCommand _newCommand, _saveCommand, _deleteCommand, _undoCommand;
        /// <summary>
        /// One context for the whole life of the view model; the list query, inserts, updates,
        /// deletes and undo all go through it.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        #endregion

        #region Ctor

        public DannoRischioViewModel()
        {
            DisplayName = "Danno rischio";
            OpenOnce = true;
            BackgroundColor = new SolidColorBrush(App.AnagraficheBackColor);
        }

        #endregion

        #region Private methods

        private void New()
        {
            try
            {
                // The new entity has id 0, which Save treats as an insert; it is not listed until
                // it is saved.
                CurrentItem = new danno_rischio();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuova danno rischio", ex);
            }
        }

        private void Save()
        {
            try
            {
                if (_currentItem.IsValid())
                {
                    // An id of 0 means a new item, which is added to the context and to the list;
                    // any other id has its entity state set to Modified, so SaveChanges writes all
                    // of its properties as an update.
                    if (CurrentItem.id == 0)
                    {
                        //Inserimento
                        DannoRischioRepository.Add(db, _currentItem);
                        // The Contains guard keeps a retried insert, after a failed save, from
                        // listing the item twice.
                        if (!this.LstItems.Contains(_currentItem)) this.LstItems.Add(_currentItem);
                    }
                    else
                    {
                        //Modifica
                        db.Entry(_currentItem).State = System.Data.Entity.EntityState.Modified;
                    }
                    db.SaveChanges();
                    // Clearing the selection after a successful save disables Save, Delete, Undo
                    // and the detail fields.
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                // A new item that could not be stored leaves the context, so no later save inserts
                // it; it stays listed and selected, and the next Save adds it again.
                if (_currentItem.id == 0) { db.Undo(_currentItem); }
                HandleError(this, "Errore salvataggio danno rischio", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Nothing is deleted unless the user answers Yes.
                if (AskQuestion("Eliminare il danno del rischio selezionata?") == MessageBoxResult.Yes)
                {
                    DannoRischioRepository.Delete(db, _currentItem);
                    db.SaveChanges();

                    // The item leaves the list only after SaveChanges succeeds; on failure the
                    // catch calls Undo, which reverts the item and clears the selection.
                    LstItems.Remove(_currentItem);
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione danno rischio", ex);
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // The item is handed to db.Undo before the selection is dropped, because
                // afterwards _currentItem is null.
                db.Undo(_currentItem);
                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche danno rischio", ex);
            }
        }

        #endregion

        #region Public properties

        public ObservableCollection<danno_rischio> LstItems
        {
            get
            {
                if (_lstItems == null)
                {
                    // Loaded once on the first read and afterwards changed only in place by Save
                    // and Delete; nothing here reloads it.
                    _lstItems = new ObservableCollection<danno_rischio>(DannoRischioRepository.Get(db, false));
                }
                return _lstItems;
            }
        }

        public danno_rischio CurrentItem
        {
            get { return _currentItem; }
            set
            {
                _currentItem = value;

                //Notifico le conseguenze in view
                OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        /// <summary>
        /// The detail fields are enabled only while an item is selected.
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
                {
                    // New has no CanExecute condition, so it stays enabled even with no selection.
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
                    // Save, Delete and Undo are enabled only while an item is selected.
                    _saveCommand = new RelayCommand(param => Save(), param => _currentItem != null);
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
                    _deleteCommand = new RelayCommand(param => Delete(), param => _currentItem != null);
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
                    _undoCommand = new RelayCommand(param => Undo(), param => _currentItem != null);
                }
                return _undoCommand;
            }
        }

        #endregion
    }
}
