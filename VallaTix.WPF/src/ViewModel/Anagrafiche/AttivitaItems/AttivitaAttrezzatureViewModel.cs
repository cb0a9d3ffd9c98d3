/*
 * Lets the user link equipment to the activity selected in the parent AttivitaViewModel, and save,
 * delete or revert those links, through the TELLEZAModel context passed in. The bound list of
 * links loads lazily from AttivitaRepository and is dropped whenever the parent announces a new
 * CurrentAttivita. New selects a blank link for the current activity, and the user picks an item
 * from LstItems. Save adds the link to the context and the list before committing. Delete and Undo
 * act on the selected link and clear the selection.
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
    public class AttivitaAttrezzatureViewModel : ViewModelBase
    {
        #region Private Fields

        private TELLEZAModel _db;
        private AttivitaViewModel _parent;
        private attivita_elenco_attrezzature _currentItem;
        private bool _isSelected;
        /// <summary>
        /// Choices for a link: active equipment only, loaded on first read and kept for the life of
        /// this view model.
        /// </summary>
        private IList<attrezzature> _lstItems;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        /// <summary>
        /// Cache behind LstAttrezzatureAttivita; null means it is reloaded on the next read.
        /// </summary>
        private ObservableCollection<attivita_elenco_attrezzature> _lstAttrezzatureAttivita;

        #endregion

        public AttivitaAttrezzatureViewModel(TELLEZAModel db, AttivitaViewModel parent)
        {
            _db = db;
            _parent = parent;
            _parent.PropertyChanged += _parent_PropertyChanged;
        }

        private void _parent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == _parent.NameOf(p=> p.CurrentAttivita))
            {
                // Clearing the cache before the notification makes bindings read the getter again
                // and load the new activity's links.
                _lstAttrezzatureAttivita = null;
                OnPropertyChanged(this.NameOf(p => p.LstAttrezzatureAttivita));
            }
        }

        #region Methods

        private void New()
        {
            try
            {
                // Only creates and selects an unsaved link bound to the current activity; nothing
                // is added to the context or the list until Save.
                CurrentItem = new attivita_elenco_attrezzature() { DettaglioAttivita = _parent.CurrentAttivita };
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore associazione nuova attrezzatura all'attività", ex);
            }
        }
        private void Save()
        {
            try
            {
                // A link failing IsValid stays selected, and nothing is saved or reported here.
                if (_currentItem.IsValid())
                {
                    // id 0 marks a link not yet stored; an existing one only has its tracked
                    // changes committed.
                    if (CurrentItem.id == 0)
                    {
                        AttivitaRepository.AggiungiAttrezzatura(_db, _currentItem);
                        // If saving throws, the new item stays in the context and selected, so it
                        // can be corrected and saved again; the guard keeps it listed once.
                        if (!LstAttrezzatureAttivita.Contains(_currentItem)) LstAttrezzatureAttivita.Add(_currentItem);
                    }
                    _db.SaveChanges();

                    // Clearing the selection after the commit makes CanExecute of Save, Delete and
                    // Undo return false.
                    CurrentItem = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio attrezzatura attività", ex);
            }
        }
        private void Delete()
        {
            try
            {
                if (AskQuestion("Rimuovere la attrezzatura selezionata dall'attività?") == System.Windows.MessageBoxResult.Yes)
                {
                    AttivitaRepository.RimuoviAttrezzatura(_db, _currentItem);
                    _db.SaveChanges();
                    // The bound list changes only after the removal is committed.
                    LstAttrezzatureAttivita.Remove(_currentItem);

                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione attrezzatura attività", ex);
                // After a failed removal the link is passed to _db.Undo and the selection cleared.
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
                HandleError(this, "Errore annullamento modifiche attrezzatura attività", ex);
            }
        }

        #endregion

        #region Public Properties

        public AttivitaViewModel Parent { get { return _parent; } }
        public IList<attrezzature> LstItems
        {
            get
            {
                // Keeps only equipment with attiva set; for example, ten rows with seven active
                // give seven choices.
                if (_lstItems == null)
                {
                    _lstItems = AttrezzatureRepository.Get(_db)
                                               .Where(x => x.attiva)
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
        public attivita_elenco_attrezzature CurrentItem
        {
            get { return _currentItem; }
            set
            {
                // Setting it also re-raises FieldsEnabled, which is derived from it, so edit
                // fields follow the selection.
                _currentItem = value;
                base.OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                base.OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }
        public ObservableCollection<attivita_elenco_attrezzature> LstAttrezzatureAttivita
        {
            get
            {
                // Null while the parent has no CurrentAttivita, so Save and Delete assume an
                // activity is selected.
                if (_lstAttrezzatureAttivita == null && _parent.CurrentAttivita != null)
                    _lstAttrezzatureAttivita = new ObservableCollection<attivita_elenco_attrezzature>(AttivitaRepository.GetAttrezzature(_db, _parent.CurrentAttivita.id));

                return _lstAttrezzatureAttivita;
            }
        }
        public bool FieldsEnabled
        {
            get { return _currentItem != null; }
        }

        #endregion

        #region Commands

        /// <summary>
        /// New is always enabled; the others are enabled only while a link is selected. Each
        /// command is built once and reused.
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
