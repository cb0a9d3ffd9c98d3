/*
 * Edits the topics of the course selected in the parent CorsiViewModel through the TELLEZAModel
 * context passed in, with a read-only mode, set at construction, that disables every command. New
 * selects a blank topic that copies the parent's current course and its TipoCorso. Save adds an
 * unsaved topic to the context and commits, and Delete removes the selected topic after
 * confirmation and commits. Undo and a failed Delete pass the topic to the context's Undo and
 * clear the selection.
 */
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace VallaTix.WPF.ViewModel.Anagrafiche.CorsiItems
{
    public class ArgomentiViewModel: ViewModelBase
    {
        private TELLEZAModel _db;
        private CorsiViewModel _parent;
        private argomenti_corsi _currentArgomento;
        private bool _isSelected;
        private IList<tipi_corso> _lstTipiCorso;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        /// <summary>
        /// Fixed at construction; when true, CanExecute of every command returns false, so topics
        /// can only be viewed.
        /// </summary>
        private bool _isReadOnly;

        public ArgomentiViewModel(TELLEZAModel db, CorsiViewModel parent,bool isReadOnly)
        {
            _db = db;
            _parent = parent;
            _isReadOnly = isReadOnly;
        }

        #region Methods

        private void New()
        {
            try
            {
                // Corso and TipoCorso are copied from the parent's current course when the topic
                // is created; with no current course, reading TipoCorso throws and HandleError
                // reports it.
                CurrentArgomento = new argomenti_corsi() {
                    Corso = _parent.CurrentCorso,
                    TipoCorso = _parent.CurrentCorso.TipoCorso
                };
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuovo argomento corso", ex);
            }
        }
        private void Save()
        {
            try
            {
                // A topic failing IsValid stays selected, and nothing is saved or reported here.
                if (_currentArgomento.IsValid())
                {
                    // id 0 marks a topic not yet stored, so only then is it added through
                    // CorsiRepository; an existing topic only has its tracked changes committed.
                    if(CurrentArgomento.id == 0)
                    {
                        CorsiRepository.AggiungiArgomento(_db, _currentArgomento);
                    }
                    _db.SaveChanges();

                    // Clearing the selection after the commit makes CanExecute of Save, Delete and
                    // Undo return false.
                    CurrentArgomento = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio argomento corso", ex);
            }
        }
        private void Delete()
        {
            try
            {
                if (AskQuestion("Rimuovere l'argomento selezionato dal corso?") == System.Windows.MessageBoxResult.Yes)
                {
                    CorsiRepository.RimuoviArgomento(_db, _currentArgomento);
                    _db.SaveChanges();

                    CurrentArgomento = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione argomento corso", ex);
                // After a failed removal the topic is passed to _db.Undo and the selection
                // cleared.
                Undo();
            }
        }
        private void Undo()
        {
            try
            {
                // The selection is cleared only once _db.Undo returns; if it throws, the topic
                // stays selected.
                _db.Undo(_currentArgomento);
                CurrentArgomento = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche argomento corso", ex);
            }
        }

        #endregion

        public CorsiViewModel Parent { get { return _parent; } }
        public IList<tipi_corso> LstTipiCorso
        {
            get
            {
                if(_lstTipiCorso == null)
                {
                    // Only course types with attivo set are offered; they are loaded on first read
                    // and kept for the life of this view model.
                    _lstTipiCorso = TipiCorsoRepository.Get(_db)
                                                                                    .Where(x => x.attivo)
                                                                                    .ToList();
                }
                return _lstTipiCorso;
            }
        }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged(this.NameOf(p => p.IsSelected));
            }
        }
        public argomenti_corsi CurrentArgomento
        {
            get { return _currentArgomento; }
            set {
                // Also re-raises FieldsEnabled, which is derived from the selection.
                _currentArgomento = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentArgomento));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }
        public bool FieldsEnabled
        {
            get { return _currentArgomento != null; }
        }

        #region Commands

        /// <summary>
        /// Unlike Save, Delete and Undo, New needs no selected topic; only read-only mode disables
        /// it. Each command is built once and reused.
        /// </summary>
        public ICommand NewCommand { get { if (_newCommand == null)
                    _newCommand = new RelayCommand(param => New(), param => !_isReadOnly);
                return _newCommand;
            } }
        public ICommand SaveCommand { get { if(_saveCommand == null) _saveCommand = new RelayCommand(param => Save(), param => _currentArgomento != null && !_isReadOnly); return _saveCommand; } }
        public ICommand DeleteCommand { get { if (_deleteCommand == null) _deleteCommand = new RelayCommand(param => Delete(), param => _currentArgomento != null && !_isReadOnly); return _deleteCommand; } }
        public ICommand UndoCommand { get { if (_undoCommand == null) _undoCommand = new RelayCommand(param => Undo(), param => _currentArgomento != null && !_isReadOnly); return _undoCommand; } }

        #endregion
    }
}
