/*
 * Edits the exam rows of the health-surveillance record selected in the parent view model, using a
 * context supplied by whoever creates it instead of opening one of its own. New builds an unsaved
 * row tied to the parent's CurrentItem. Save, Delete and Undo each act on CurrentEsame and, when
 * they succeed, set it to null, which also turns FieldsEnabled off. The Save, Delete and Undo
 * commands can run only while a row is selected, so their methods never get a null CurrentEsame
 * through them.
 */
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository.Anagrafiche;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VallaTix.WPF.ViewModel.Anagrafiche.SSItems
{
    public class SSEsamiViewModel : ViewModelBase
    {
        /// <summary>
        /// Both arguments are stored as given; the context is not created here, so saves and undos
        /// act on whatever state that context already holds.
        /// </summary>
        public SSEsamiViewModel(TELLEZAModel db, SorveglianzaSanitariaViewModel parent)
        {
            _db = db;
            _parent = parent;
        }

        private TELLEZAModel _db;
        private SorveglianzaSanitariaViewModel _parent;

        private sorveglianza_sanitaria_elenco_esami _currentEsame;
        private IList<esame> _lstEsami;

        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;

        private void New()
        {
            try
            {
                // The new row is only linked to the parent's CurrentItem here and keeps id 0; it
                // is added to the context later, by Save.
                this.CurrentEsame = new sorveglianza_sanitaria_elenco_esami() { DettaglioSorveglianzaSanitaria = this._parent.CurrentItem };
            }
            catch (Exception ex) { base.HandleError(this, "Errore aggiunta nuovo esame sorveglianza sanitaria", ex); }
        }

        private void Save()
        {
            try
            {
                // An invalid row is neither saved nor reported; it stays selected so it can be
                // corrected and saved again.
                if (_currentEsame.IsValid())
                {
                    // An id of 0 marks a row never stored. A new row (id 0) is added with
                    // AggiungiEsame and then saved, while a stored row, say id 12, is not added
                    // again and goes through SaveChanges alone.
                    if (this.CurrentEsame.id == 0)
                    {
                        SorveglianzaSanitariaRepository.AggiungiEsame(_db, _currentEsame);
                    }
                    _db.SaveChanges();

                    // Clearing the selection after a successful save also disables the edit fields
                    // and the Save, Delete and Undo commands.
                    this.CurrentEsame = null;
                    base.ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex) { base.HandleError(this, "Errore salvataggio esame sorveglianza sanitaria", ex); }
        }

        private void Delete()
        {
            try
            {
                // Any answer other than Yes leaves the row selected and nothing is removed.
                if (this.AskQuestion("Rimuovere l'esame selezionato dal sorveglianza sanitaria?") == MessageBoxResult.Yes)
                {
                    // If removal or SaveChanges throws, the error is shown and Undo runs, which
                    // reverts the row in the context and clears the selection.
                    SorveglianzaSanitariaRepository.RimuoviEsame(_db, _currentEsame);
                    _db.SaveChanges();

                    this.CurrentEsame = null;
                }
            }
            catch (Exception ex) { base.HandleError(this, "Errore eliminazione esame sorveglianza sanitaria", ex); Undo(); }
        }

        private void Undo()
        {
            try
            {
                // The row is reverted first and the selection cleared after; if the revert throws,
                // the row stays selected.
                _db.Undo(_currentEsame);
                this.CurrentEsame = null;
            }
            catch (Exception ex) { base.HandleError(this, "Errore annullamento modifiche esame sorveglianza sanitaria", ex); }
        }

        #region Public Properties

        /// <summary>
        /// Read on first access from the exam-type repository, keeping rows with attivo set and
        /// sorting them by descrizione. The result is cached for the life of this instance, so
        /// types changed later are only seen by a new instance.
        /// </summary>
        public IList<esame> LstEsami
        {
            get
            {
                if (_lstEsami == null)
                {
                    _lstEsami = TipologieEsamiRepository.Get(_db).Where(x => x.attivo).OrderBy(x => x.descrizione).ToList();
                }

                return _lstEsami;
            }
        }

        public SorveglianzaSanitariaViewModel Parent
        {
            get { return this._parent; }
        }

        /// <summary>
        /// The setter has no equality check and always raises both notifications, because
        /// FieldsEnabled is derived from this value.
        /// </summary>
        public sorveglianza_sanitaria_elenco_esami CurrentEsame
        {
            get { return _currentEsame; }
            set
            {
                _currentEsame = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentEsame));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public bool FieldsEnabled
        {
            get { return _currentEsame != null; }
        }

        #endregion

        #region Comandi

        /// <summary>
        /// Each command is built on first read and then reused. New has no CanExecute test, so it
        /// can replace a selected row at any time without saving it.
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
        /// Save, Delete and Undo share one CanExecute test, a non-null CurrentEsame, which is what
        /// lets their methods use _currentEsame without checking it.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new RelayCommand(param => this.Save(),
                                                param => this._currentEsame != null);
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
                                                param => this._currentEsame != null);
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
                                                param => this._currentEsame != null);
                }

                return _undoCommand;
            }
        }
        
        #endregion
    }
}
