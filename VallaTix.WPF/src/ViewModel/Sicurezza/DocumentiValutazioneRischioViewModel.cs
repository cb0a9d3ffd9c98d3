/*
 * Backs a WPF workspace that lists risk assessment documents and lets the user create, edit, save,
 * delete or revert the selected one. One database context, created with the view model, serves the
 * lazily loaded list and every command, so edits to listed items stay pending in it until a save.
 * Every command works on CurrentItem. Save, Delete and Undo are enabled only while it is set, and
 * a completed save, delete or undo clears it, which also refreshes FieldsEnabled.
 */
using EVNODOR.WPFUtils.Common;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository.Sicurezza;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using EVNODOR.WPFUtils.ViewModel;
using EVNODOR.Commons.ExtensionMethods;
using System.Data.Entity;

namespace VallaTix.WPF.ViewModel.Sicurezza
{
    public class DocumentiValutazioneRischioViewModel : WorkspaceViewModel
    {
        #region constructor
        public DocumentiValutazioneRischioViewModel()
        {
            DisplayName = "Documento valutazione rischio";
            OpenOnce = true;
            BackgroundColor = new SolidColorBrush(App.SicurezzaBackColor);
        }
        #endregion //constructor

        #region private members

        private ObservableCollection<DocumentoValutazioneRischio> _lstItems;
        private DocumentoValutazioneRischio _currentItem;

        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;

        /// <summary>
        /// Created once per view model and never replaced. The list load, the repository calls and
        /// every SaveChanges go through this one context.
        /// </summary>
        private TELLEZAModel db = DAL.ModelGlobals.Instance.GetNewDBModel();
        #endregion //private members

        #region private methods
        private void New()
        {
            try
            {
                // The new document is added to neither the context nor the list here. Save does
                // both while its id is still 0, so until then it exists only as the selection.
                this.CurrentItem = new DocumentoValutazioneRischio();

            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuovo documento di valutazione del rischio", ex);
            }
        }

        private void Save()
        {
            try
            {
                // An invalid item is left untouched and stays selected, and this method shows no
                // message for it.
                if (_currentItem.IsValid())
                {                    
                    // An id of 0 marks a document never stored. It is added to the context, and
                    // also to the list unless it is already there, as after a failed earlier save.
                    // A stored document needs only SaveChanges, because it was loaded through this
                    // context.
                    if (this.CurrentItem.id == 0)
                    {
                        DocumentoValutazioneRischioRepository.Add(this.db, _currentItem);
                        if (!this.LstItems.Contains(_currentItem)) this.LstItems.Add(_currentItem);
                    }
                    this.db.SaveChanges();
                    // Clearing the selection disables the fields and the Save, Delete and Undo
                    // commands.
                    this.CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                // A new document that could not be stored leaves the context, so no later save
                // inserts it; it stays listed and selected, and the next Save adds it again.
                if (_currentItem.id == 0) { this.db.Undo(_currentItem); }
                HandleError(this, "Errore salvataggio documento di valutazione del rischio", ex);
            }
        }

        private void Delete()
        {
            try
            {
                if (AskQuestion("Eliminare il documento di valutazione del rischio selezionato?") == MessageBoxResult.Yes)
                {
                    // The row is removed from the list only after SaveChanges succeeds; if saving
                    // throws, the item stays listed and Undo in the catch drops the pending flag.
                    DocumentoValutazioneRischioRepository.Delete(this.db, _currentItem);
                    this.db.SaveChanges();
                    this.LstItems.Remove(_currentItem);
                    this.CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione documento di valutazione del rischio", ex);
                // Undo reverts the item's pending state and clears the selection, so a failed
                // delete ends with nothing selected.
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // The selection is cleared only after this call returns; if it throws, the item
                // stays selected.
                this.db.Undo(_currentItem);
                this.CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche documento di valutazione del rischio", ex);
            }
        }



        #endregion private methods

        #region public properties

        public ObservableCollection<DocumentoValutazioneRischio> LstItems
        {
            get
            {
                // Loaded on first access from the shared context, leaving out the documents Delete
                // has flagged; later additions and removals are applied to this collection by hand.
                if (_lstItems == null)
                    _lstItems = new ObservableCollection<DocumentoValutazioneRischio>(DocumentoValutazioneRischioRepository.Get(this.db, soloAttivi:true));
                return _lstItems;
            }
        }

        public DocumentoValutazioneRischio CurrentItem
        {
            get { return _currentItem; }
            set
            {
                _currentItem = value;
                // FieldsEnabled is derived from CurrentItem and has no setter, so its change
                // notification is raised here as well.
                OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }


        public bool FieldsEnabled
        {
            get
            {
                return (_currentItem != null);
            }
        }
        #endregion //public properties

        #region Commands

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    // Each command is built on first access and cached, so every binding gets the
                    // same instance. New has no can-execute check and is always enabled.
                    _newCommand = new RelayCommand(
                        param => New()
                    );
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
                    // The can-execute check keeps Save from running with no selection, since Save
                    // reads _currentItem without a null check; Delete and Undo are guarded the
                    // same way.
                    _saveCommand = new RelayCommand(
                        param => Save(),
                        param => (_currentItem != null)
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
                      param => Delete(),
                       param => (_currentItem != null)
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
                      param => Undo(),
                       param => (_currentItem != null)
                   );
                }
                return _undoCommand;
            }
        }


        #endregion

    }
}
