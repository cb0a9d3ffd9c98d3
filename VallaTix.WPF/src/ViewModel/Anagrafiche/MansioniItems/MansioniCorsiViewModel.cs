/*
 * Handles the courses linked to the job role selected in a MansioniViewModel: it lists the links,
 * offers the active courses to choose from, and saves, removes or reverts one link at a time. It
 * works through the TELLEZAModel context passed in and through MansioniRepository for adding,
 * removing and loading links. When the parent raises a change of CurrentMansione, the cached link
 * list is cleared so the next read loads the new job role's courses. New prepares a link in
 * memory. The other commands act on CurrentItem only while it is set, and clear it after a
 * successful Save, Delete or Undo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using EVNODOR.Commons;
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using EF = System.Data.Entity;
using System.Windows;
using VallaTix.DAL.Repository.Anagrafiche;
using VallaTix.DAL.Repository;
using System.ComponentModel;

namespace VallaTix.WPF.ViewModel.Anagrafiche.MansioniItems
{
    /// <summary>
    /// View model per la schermata di gestione dei corsi collegati alla mansione
    /// </summary>
    public class MansioniCorsiViewModel : ViewModelBase
    {
        /// <summary>
        /// Save and Delete commit through SaveChanges on this context, together with any other
        /// change it is tracking.
        /// </summary>
        private TELLEZAModel _db;
        private MansioniViewModel _parent;
        /// <summary>
        /// The link shown in the form; null leaves only New enabled.
        /// </summary>
        private mansioni_elenco_corsi _currentItem;
        private bool _isSelected;

        /// <summary>
        /// Active courses for the selection list, read once per instance and never refreshed.
        /// </summary>
        private IList<corsi> _lstItems;

        /// <summary>
        /// Cleared to null by the parent's change handler, so it always matches the parent's
        /// current job role when read.
        /// </summary>
        private ObservableCollection<mansioni_elenco_corsi> _lstAssociazioni;

        #region Constructor

        public MansioniCorsiViewModel(TELLEZAModel db, MansioniViewModel parent)
        {
            _db = db;
            _parent = parent;

            // Never detached in this class, so the parent keeps this instance reachable through
            // the handler.
            Parent.PropertyChanged += _parent_PropertyChanged;
        }

        #endregion

        #region Events handlers

        /// <summary>
        /// Modifiche alla selezione mansione
        /// </summary>
        private void _parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the selected job role resets the cache; the notification makes
            // bindings read the list again.
            if (e.PropertyName == this._parent.NameOf(p => p.CurrentMansione))
            {
                _lstAssociazioni = null;
                OnPropertyChanged(this.NameOf(p => p.LstAssociazioni));
            }
        }
        #endregion


        #region Command

        private RelayCommand _newCommand;
        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    // No CanExecute is given, so New stays enabled whether or not the parent has a
                    // job role selected.
                    _newCommand = new RelayCommand(param => this.New());
                }

                return _newCommand;
            }
        }

        private RelayCommand _saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    // Save, Delete and Undo are enabled only while _currentItem is not null.
                    _saveCommand = new RelayCommand(param => this.Save(), param => this._currentItem != null);
                }

                return _saveCommand;
            }
        }

        private RelayCommand _deleteCommand;
        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new RelayCommand(param => this.Delete(), param => this._currentItem != null);
                }

                return _deleteCommand;
            }
        }

        private RelayCommand _undoCommand;
        public ICommand UndoCommand
        {
            get
            {
                if (_undoCommand == null)
                {
                    _undoCommand = new RelayCommand(param => this.Undo(), param => this._currentItem != null);
                }

                return _undoCommand;
            }
        }

        private void New()
        {
            try
            {
                // The new link is bound to the job role selected now through DettaglioMansione. It
                // stays in memory until Save and has id 0.
                CurrentItem = new mansioni_elenco_corsi()
                {
                    DettaglioMansione = this._parent.CurrentMansione
                };
            }
            catch (Exception ex)
            {
                // If building the link throws, the error is reported and CurrentItem keeps its
                // previous value.
                HandleError(this, "Errore associazione nuovo corso alla mansione", ex);
            }
        }

        private void Save()
        {
            try
            {
                // When validation fails, nothing is saved and the item stays selected. A link with
                // id 0 goes through AggiungiCorso and into the list; one with, say, id 9 is an
                // edit and is only committed below.
                if (_currentItem.IsValid())
                {
                    //controllo nuovo oppure modifica
                    if (CurrentItem.id == 0)
                    {
                        MansioniRepository.AggiungiCorso(_db, _currentItem);
                        // Adds the link to the bound list so the grid shows it without a reload. If
                        // saving throws, the new item stays in the context and selected, so it can
                        // be corrected and saved again; the guard keeps it listed once.
                        if (!LstAssociazioni.Contains(_currentItem)) LstAssociazioni.Add(_currentItem);
                    }

                    // The selection and message follow only a successful commit.
                    _db.SaveChanges();
                    CurrentItem = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio relazione corso / mansione", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Nothing happens unless the user answers Yes.
                if (AskQuestion("Rimuovere il corso selezionato dalla mansione?") == MessageBoxResult.Yes)
                {
                    // The removal is committed first; the row leaves the grid only after the
                    // database accepted it.
                    MansioniRepository.RimuoviCorso(_db, _currentItem);
                    _db.SaveChanges();
                    LstAssociazioni.Remove(_currentItem);
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione relazione corso / mansione", ex);
                // After a failed removal, Undo passes the item to the context and clears the
                // selection; it reports its own errors.
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // The selection is cleared only if the context call does not throw.
                _db.Undo(_currentItem);
                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche relazione corso / mansione", ex);
            }
        }


        #endregion


        #region Public properties
        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <value>
        /// The parent.
        /// </value>
        public MansioniViewModel Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// Recupera tutti i corsi
        /// </summary>
        public IList<corsi> LstItems
        {
            get
            {
                // Loaded on first read by keeping the courses whose attivo flag is true; a course
                // changed later keeps its place until a new instance is built.
                if (_lstItems == null)
                {
                    //recupero tutti i corsi attivi
                    _lstItems = CorsiRepository.Get(_db).Where(x => x.attivo).ToList();
                }
                return _lstItems;
            }
        }


        /// <summary>
        /// Raises its change on every set; no code in this class reads the flag.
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

        public mansioni_elenco_corsi CurrentItem
        {
            get { return _currentItem; }
            set
            {
                // FieldsEnabled is derived from _currentItem, so its change is raised here as
                // well.
                _currentItem = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        /// <summary>
        /// Recupera la lista delle associazioni tra i corsi e la mansione selezionata
        /// </summary>
        public ObservableCollection<mansioni_elenco_corsi> LstAssociazioni
        {
            get
            {
                // Returns null while the parent has no job role. Selecting job role 3 makes the
                // next read call GetCorsi(_db, 3); Save and Delete then edit that collection in
                // place so the grid needs no reload.
                if (_lstAssociazioni == null && this._parent.CurrentMansione != null)
                {
                    _lstAssociazioni = new ObservableCollection<mansioni_elenco_corsi>(
                        MansioniRepository.GetCorsi(_db, _parent.CurrentMansione.id));
                }
                return _lstAssociazioni;
            }
        }


        /// <summary>
        /// Computed from _currentItem; refreshed through the CurrentItem setter's notification.
        /// </summary>
        public bool FieldsEnabled
        {
            get { return this._currentItem != null; }
        }
        #endregion
    }
}
