/*
 * Lets the user link competences to the activity selected in the parent AttivitaViewModel, and
 * save, delete or revert those links, through the TELLEZAModel context passed in. The bound list
 * of links loads lazily from AttivitaRepository and is reset whenever the parent announces a new
 * CurrentAttivita. New selects a blank link for that activity, and the user picks a competence
 * from LstItems. Save adds an unsaved link to the context and the list, then commits. Delete
 * removes the selected link after confirmation, and Undo reverts it through the context; both
 * clear the selection.
 */
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using VallaTix.DAL.Repository.Anagrafiche;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace VallaTix.WPF.ViewModel.Anagrafiche.AttivitaItems
{
    public class AttivitaCompetenzeViewModel : ViewModelBase
    {
        #region Private Fields

        private TELLEZAModel _db;
        private AttivitaViewModel _parent;
        private attivita_elenco_competenze _currentItem;
        private bool _isSelected;
        /// <summary>
        /// Choices for a link, filtered on attivo, loaded on first read and kept for the life of
        /// this view model.
        /// </summary>
        private IList<competenze> _lstItems;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        /// <summary>
        /// Cache behind LstCompetenzeAttivita; null means it is reloaded on the next read.
        /// </summary>
        private ObservableCollection<attivita_elenco_competenze> _lstCompetenzeAttivita;

        #endregion

        public AttivitaCompetenzeViewModel(TELLEZAModel db, AttivitaViewModel parent)
        {
            _db = db;
            _parent = parent;
            _parent.PropertyChanged += _parent_PropertyChanged;
        }

        private void _parent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == _parent.NameOf(p=> p.CurrentAttivita))
            {
                // Dropping the cache before the notification makes bindings re-read the getter,
                // which loads the links of the newly selected activity.
                _lstCompetenzeAttivita = null;
                OnPropertyChanged(this.NameOf(p => p.LstCompetenzeAttivita));
            }
        }

        #region Methods

        private void New()
        {
            try
            {
                // The new link exists only as the selection until Save; it is not in the context
                // or the bound list before then.
                CurrentItem = new attivita_elenco_competenze() { DettaglioAttivita = _parent.CurrentAttivita };
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore associazione nuova competenza all'attività", ex);
            }
        }
        private void Save()
        {
            try
            {
                // A link failing IsValid stays selected, and nothing is saved or reported here.
                if (_currentItem.IsValid())
                {
                    // id 0 marks a link not yet stored; an existing link only has its tracked
                    // changes committed.
                    if (CurrentItem.id == 0)
                    {
                        AttivitaRepository.AggiungiCompetenza(_db, _currentItem);
                        // If saving throws, the new item stays in the context and selected, so it
                        // can be corrected and saved again; the guard keeps it listed once.
                        if (!LstCompetenzeAttivita.Contains(_currentItem)) LstCompetenzeAttivita.Add(_currentItem);
                    }
                    _db.SaveChanges();

                    // After the commit the selection is cleared, so CanExecute of Save, Delete and
                    // Undo returns false.
                    CurrentItem = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio competenza attività", ex);
            }
        }
        private void Delete()
        {
            try
            {
                if (AskQuestion("Rimuovere la competenza selezionata dall'attività?") == System.Windows.MessageBoxResult.Yes)
                {
                    // Committed at once after the user confirms.
                    AttivitaRepository.RimuoviCompetenza(_db, _currentItem);
                    _db.SaveChanges();
                    // The bound list is changed only after the removal has been committed.
                    LstCompetenzeAttivita.Remove(_currentItem);

                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione competenza attività", ex);
                // If removing or committing throws, the link is passed to _db.Undo and the
                // selection cleared.
                Undo();
            }
        }
        private void Undo()
        {
            try
            {
                _db.Undo(_currentItem);
                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche competenza attività", ex);
            }
        }

        #endregion

        #region Public Properties

        public AttivitaViewModel Parent { get { return _parent; } }
        public IList<competenze> LstItems
        {
            get
            {
                if (_lstItems == null)
                {
                    // Rows from CompetenzeRepository.Get(_db, true) are kept only if attivo is
                    // set; five rows with four active give four choices.
                    _lstItems = CompetenzeRepository.Get(_db, true)
                                               .Where(x => x.attivo)
                                               .ToList();
                }
                return _lstItems;
            }
        }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                this._isSelected = value;
                base.OnPropertyChanged(this.NameOf(p => p.IsSelected));
            }
        }
        public attivita_elenco_competenze CurrentItem
        {
            get { return _currentItem; }
            set
            {
                // Also re-raises FieldsEnabled, which is derived from the selection, so edit
                // fields follow it.
                _currentItem = value;
                base.OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                base.OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }
        public ObservableCollection<attivita_elenco_competenze> LstCompetenzeAttivita
        {
            get
            {
                // Stays null while the parent has no CurrentAttivita, so Save and Delete assume an
                // activity is selected.
                if (_lstCompetenzeAttivita == null && _parent.CurrentAttivita != null)
                    _lstCompetenzeAttivita = new ObservableCollection<attivita_elenco_competenze>(AttivitaRepository.GetCompetenze(_db, _parent.CurrentAttivita.id));

                return _lstCompetenzeAttivita;
            }
        }
        public bool FieldsEnabled
        {
            get { return _currentItem != null; }
        }

        #endregion

        #region Commands

        /// <summary>
        /// New needs no selection and is always enabled; the other three are enabled only while a
        /// link is selected. Each command is built once and reused.
        /// </summary>
        public ICommand NewCommand { get { if (_newCommand == null)
                    _newCommand = new RelayCommand(param => New());
                return _newCommand;
            } }
        public ICommand SaveCommand { get { if (_saveCommand == null) _saveCommand = new RelayCommand(param => Save(), param => _currentItem != null); return _saveCommand; } }
        public ICommand DeleteCommand { get { if (_deleteCommand == null) _deleteCommand = new RelayCommand(param => Delete(), param => _currentItem != null); return _deleteCommand; } }
        public ICommand UndoCommand { get { if (_undoCommand == null) _undoCommand = new RelayCommand(param => Undo(), param => _currentItem != null); return _undoCommand; } }

        #endregion
    }
}
