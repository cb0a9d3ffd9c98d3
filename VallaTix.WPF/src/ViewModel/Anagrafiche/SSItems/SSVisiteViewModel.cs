/*
 * Edits the medical-visit rows of the health-surveillance record selected in the parent view
 * model, on a context handed in by its creator. New prepares an unsaved row linked to the parent's
 * CurrentItem. Save stores it, adding it first when it has never been stored. Delete removes it
 * after confirmation, and Undo reverts it. On success each of these clears CurrentVisita, which
 * disables the edit fields and, through CanExecute, the Save, Delete and Undo commands until a row
 * is selected again.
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
    public class SSVisiteViewModel : ViewModelBase
    {
        /// <summary>
        /// The context is received, not created, so every save and undo here works on the state
        /// that context already holds.
        /// </summary>
        public SSVisiteViewModel(TELLEZAModel db, SorveglianzaSanitariaViewModel parent)
        {
            _db = db;
            _parent = parent;
        }

        private TELLEZAModel _db;
        private SorveglianzaSanitariaViewModel _parent;

        private sorveglianza_sanitaria_elenco_visite _currentVisita;

        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        
        private IList<visite_mediche> _lstVisite;

        private void New()
        {
            try
            {
                // The row is only linked to the parent's CurrentItem and keeps id 0; it enters the
                // context when Save calls AggiungiVisita.
                this.CurrentVisita = new sorveglianza_sanitaria_elenco_visite() { DettaglioSorveglianzaSanitaria = this._parent.CurrentItem };
            }
            catch (Exception ex) { base.HandleError(this, "Errore aggiunta nuova visita medica sorveglianza sanitaria", ex); }
        }

        private void Save()
        {
            try
            {
                // A row that fails validation is not saved, no message is shown, and it stays
                // selected.
                if (_currentVisita.IsValid())
                {
                    // For example, a row created by New has id 0 and is added before SaveChanges;
                    // a row already stored, with id 7, skips the add and is only saved.
                    if (this.CurrentVisita.id == 0)
                    {
                        SorveglianzaSanitariaRepository.AggiungiVisita(_db, _currentVisita);
                    }
                    _db.SaveChanges();

                    // After a successful save the selection is cleared, so the fields and the
                    // Save, Delete and Undo commands are disabled.
                    this.CurrentVisita = null;
                    base.ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex) { base.HandleError(this, "Errore salvataggio visita medica sorveglianza sanitaria", ex); }
        }

        private void Delete()
        {
            try
            {
                // The removal runs only on a Yes answer; otherwise the row stays selected
                // unchanged.
                if (this.AskQuestion("Rimuovere la visita medica selezionato dalla sorveglianza sanitaria?") == MessageBoxResult.Yes)
                {
                    // If removal or SaveChanges throws, the error is shown and Undo then reverts
                    // the row and clears the selection.
                    SorveglianzaSanitariaRepository.RimuoviVisita(_db, _currentVisita);
                    _db.SaveChanges();

                    this.CurrentVisita = null;
                }
            }
            catch (Exception ex) { base.HandleError(this, "Errore eliminazione visita medica sorveglianza sanitaria", ex); Undo(); }
        }

        private void Undo()
        {
            try
            {
                // The revert comes before clearing the selection; if it throws, CurrentVisita
                // keeps its row.
                _db.Undo(_currentVisita);
                this.CurrentVisita = null;
            }
            catch (Exception ex) { base.HandleError(this, "Errore annullamento modifiche visita medica sorveglianza sanitaria", ex); }
        }

        #region Public Properties

        public IList<visite_mediche> LstVisite
        {
            get
            {
                if (_lstVisite == null)
                {
                    // Filled on first read with the visit types that have attivo set, ordered by
                    // descrizione. It is then cached, so changes to visit types made later are not
                    // shown by this instance.
                    _lstVisite = VisiteMedicheRepository.Get(_db).Where(x => x.attivo).OrderBy(x => x.descrizione).ToList();
                }
                return _lstVisite;
            }
        }

        public SorveglianzaSanitariaViewModel Parent
        {
            get { return this._parent; }
        }

        /// <summary>
        /// Both notifications are raised on every set, even for the same value, since FieldsEnabled
        /// is computed from this field.
        /// </summary>
        public sorveglianza_sanitaria_elenco_visite CurrentVisita
        {
            get { return _currentVisita; }
            set
            {
                _currentVisita = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentVisita));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public bool FieldsEnabled
        {
            get { return _currentVisita != null; }
        }

        #endregion

        #region Comandi

        /// <summary>
        /// Commands are created on first read and reused. New can run at any time and simply
        /// replaces the current selection without saving it.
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
        /// The non-null test shared by Save, Delete and Undo is the only thing that keeps their
        /// methods from running with no row selected.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new RelayCommand(param => this.Save(),
                                                param => this._currentVisita != null);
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
                                                param => this._currentVisita != null);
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
                                                param => this._currentVisita != null);
                }

                return _undoCommand;
            }
        }
        
        #endregion
    }
}
