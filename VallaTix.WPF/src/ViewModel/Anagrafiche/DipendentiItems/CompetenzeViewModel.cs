/*
 * Manages the skill links of the employee that the parent view model has selected, editing one
 * link at a time through a database context that the caller supplies. New creates a link and makes
 * it current. Save, Delete and Undo each act on that current link and then clear it. Clearing it
 * disables the form fields and the Save, Delete and Undo commands. The read-only flag is fixed at
 * construction and turns off all four commands.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using EVNODOR.Commons.ExtensionMethods;

namespace VallaTix.WPF.ViewModel.Anagrafiche.DipendentiItems
{
    public class CompetenzeViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// The context is passed in by the caller and is never disposed here, so pending changes
        /// made through it are shared with whoever else uses the same instance.
        /// </summary>
        private TELLEZAModel _db;
        private DipendentiViewModel _parent;
        /// <summary>
        /// Null means no link is being edited; the commands and FieldsEnabled all test this field.
        /// </summary>
        private dipendenti_elenco_competenze _currentCompetenza;
        private IList<competenze> _lstCompetenze;
        private bool _isSelected;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        /// <summary>
        /// Set only in the constructor, so a read-only instance stays read-only for its whole
        /// lifetime.
        /// </summary>
        private bool _isReadOnly;

        #endregion

        #region Constructors

        public CompetenzeViewModel(TELLEZAModel db, DipendentiViewModel parent, bool isReadOnly)
        {
            _db = db;
            _parent = parent;
            _isReadOnly = isReadOnly;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Prepara il form per la creazione di un nuovo oggetto
        /// </summary>
        private void New()
        {
            try
            {
                // The new link gets the parent's current employee at the moment New runs; choosing
                // another employee later does not move a link that is already being edited.
                CurrentCompetenza = new dipendenti_elenco_competenze
                {
                    DatiDipendente = _parent.CurrentDipendente
                };
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuova competenza dipendente", ex);
            }
        }

        /// <summary>
        /// Salva l'oggetto corrente nel database
        /// </summary>
        private void Save()
        {
            try
            {
                // If validation fails, nothing is written and the link stays current, so the user
                // can correct it and save again.
                if (_currentCompetenza.IsValid())
                {
                    // A zero id marks a link that has not yet been stored, so only new links go
                    // through the repository; for an existing link, SaveChanges alone writes the
                    // edits.
                    if (CurrentCompetenza.id == 0)
                    {
                        DipendentiRepository.AddCompetenza(_db, _currentCompetenza);
                    }

                    _db.SaveChanges();

                    // The link is cleared only after SaveChanges succeeds; if saving throws, it
                    // stays selected for another attempt.
                    CurrentCompetenza = null;

                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio competenza dipendente", ex);
            }
        }

        /// <summary>
        /// Elimina l'oggetto corrente dal database
        /// </summary>
        private void Delete()
        {
            try
            {
                // Any answer other than Yes leaves both the database and the selection unchanged.
                if (AskQuestion("Rimuovere la competenza selezionata dal dipendente corrente?") == MessageBoxResult.Yes)
                {
                    DipendentiRepository.RemoveCompetenza(_db, _currentCompetenza);

                    _db.SaveChanges();

                    CurrentCompetenza = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione competenza dipendente", ex);
                // After a failed removal, Undo reverts the pending changes on the current link and
                // clears it. If Undo also fails, a second error is shown.
                Undo();
            }
        }

        /// <summary>
        /// Annulla le modifiche effettuate all'oggetto corrente
        /// </summary>
        private void Undo()
        {
            try
            {
                // Changes are reverted through the context before the selection is dropped,
                // because clearing the field first would leave Undo with nothing to act on.
                _db.Undo(_currentCompetenza);

                CurrentCompetenza = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche competenza dipendente", ex);
            }
        }

        #endregion

        #region Properties Bound

        /// <summary>
        /// Restituisce il viewmodel superiore
        /// </summary>
        public DipendentiViewModel Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Restituisce o imposta una value che indica se l'elemento è attualmente selezionato
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged(this.NameOf(p => p.IsSelected));
            }
        }

        /// <summary>
        /// Restituisce o imposta l'oggetto corrente nel wizard
        /// </summary>
        public dipendenti_elenco_competenze CurrentCompetenza
        {
            get { return _currentCompetenza; }
            set
            {
                _currentCompetenza = value;

                OnPropertyChanged(this.NameOf(p => p.CurrentCompetenza));
                // FieldsEnabled is derived from the current link, so it has to be announced every
                // time the link changes.
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        /// <summary>
        /// Restituisce la lista delle competenze attive
        /// </summary>
        public IList<competenze> LstCompetenze
        {
            get
            {
                if (_lstCompetenze == null)
                {
                    // The list is loaded on first read and filtered to active skills, then kept
                    // for the life of this instance; skills added or deactivated later appear only
                    // in a new instance.
                    _lstCompetenze = CompetenzeRepository.Get(_db, true).Where(x => x.attivo).ToList();
                }

                return _lstCompetenze;
            }
        }

        /// <summary>
        /// Restituisce una value che indica se la form è in stato di editing
        /// </summary>
        public bool FieldsEnabled
        {
            get
            {
                return _currentCompetenza != null;
            }
        }

        /// <summary>
        /// Command per la creazione di un nuovo oggetto
        /// </summary>
        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    // New needs no current link, only write access; it replaces any link being
                    // edited without reverting that link's changes.
                    _newCommand = new RelayCommand((param) => New(), (param) => !_isReadOnly);
                }

                return _newCommand;
            }
        }

        /// <summary>
        /// Command per il salvataggio dell'oggetto corrente
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    // Save, Delete and Undo all require a current link and write access.
                    _saveCommand = new RelayCommand((param) => Save(),
                                                    (param) => _currentCompetenza != null && !_isReadOnly);
                }

                return _saveCommand;
            }
        }

        /// <summary>
        /// Command per l'eliminazione dell'oggetto corrente
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new RelayCommand((param) => Delete(),
                                                      (param) => _currentCompetenza != null && !_isReadOnly);
                }

                return _deleteCommand;
            }
        }

        /// <summary>
        /// Command per l'annullamento delle modifiche effettuate nell'oggetto corrente
        /// </summary>
        public ICommand UndoCommand
        {
            get
            {
                if (_undoCommand == null)
                {
                    // Undo is enabled even for a new link that has not been stored; in that case
                    // it still goes through the context before the link is cleared.
                    _undoCommand = new RelayCommand((param) => Undo(),
                                                    (param) => _currentCompetenza != null && !_isReadOnly);
                }

                return _undoCommand;
            }
        }

        #endregion
    }
}
