/*
 * Links training topics to the job role selected in a MansioniViewModel parent, and holds those
 * links in an observable list that loads on first read. When the parent's CurrentMansione changes,
 * the cached list is dropped and a change notice is raised, so the next read reloads it from
 * MansioniRepository.GetArgomenti. New opens a modal picker filled with the topics of the courses
 * in the parent's DettaglioCorsi.LstAssociazioni. When the picker raises SelezioneCompletata, each
 * checked topic becomes a link, and all of them are stored with one SaveChanges call. Save, Delete
 * and Undo work on CurrentItem, and their commands are enabled only while it is set.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VallaTix.WPF.ViewModel.Anagrafiche.MansioniItems
{
    /// <summary>
    /// Edits the training topics linked to the job role selected in the parent view model, sharing
    /// the parent's TELLEZAModel context.
    /// </summary>
    public class MansioniArgomentiViewModel : ViewModelBase
    {
        #region Private Members

        /// <summary>
        /// Every repository call, SaveChanges and Undo in this class goes through this one context.
        /// </summary>
        private TELLEZAModel _db;

        private MansioniViewModel _parent;

        /// <summary>
        /// Link being edited. Null means nothing is selected, which turns off FieldsEnabled and the
        /// Save, Delete and Undo commands.
        /// </summary>
        private mansioni_elenco_argomenti _currentItem;

        private bool _isSelected;
        
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;

        /// <summary>
        /// Cached links of the parent's current role. It stays null until LstArgomentiMansione is
        /// first read, and is reset to null whenever the role changes.
        /// </summary>
        private ObservableCollection<mansioni_elenco_argomenti> _lstArgomentiMansione;

        #endregion // Private Members

        #region Ctor

        public MansioniArgomentiViewModel(TELLEZAModel db, MansioniViewModel parent)
        {
            _db = db;
            _parent = parent;

            // This subscription is how the cached list follows the role selected in the parent.
            _parent.PropertyChanged += _parent_PropertyChanged;
        }

        #endregion // Ctor

        #region Events handler

        /// <summary>
        /// Only CurrentMansione matters here. The list is cleared, not reloaded, and the notice
        /// makes bound views read LstArgomentiMansione again, which loads the links of the new
        /// role.
        /// </summary>
        void _parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == this._parent.NameOf(p => p.CurrentMansione))
            {
                _lstArgomentiMansione = null;

                OnPropertyChanged(this.NameOf(p => p.LstArgomentiMansione));
            }
        }

        #endregion // Events handler

        #region Private Methods

        private void New()
        {
            try
            {
                var popupVM = new Popup.ArgomentiViewModel(this._db);
                var view = new View.Popup.ArgomentiView();

                // The picker's own list is emptied first, so it offers only topics of the courses
                // linked to the parent.
                popupVM.LstArgomenti.Clear();

                foreach (var item in _parent.DettaglioCorsi.LstAssociazioni)
                {
                    foreach (var argomento in CorsiRepository.GetArgomentiByIdCorso(_db, item.FK_Corso))
                    {
                        // Reset so every offered topic starts unchecked, whatever flag it carried
                        // before.
                        argomento.IsSelected = false;

                        popupVM.LstArgomenti.Add(argomento);
                    }
                }

                // This must be wired before ShowDialog, which blocks until the window closes. The
                // links are created in the handler while the dialog is still open.
                popupVM.SelezioneCompletata += popupVM_SelezioneCompletata;

                view.DataContext = popupVM;

                view.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore associazione nuovo argomento alla mansione", ex);
            }
        }

        /// <summary>
        /// Each checked topic becomes a link with the parent's current role and the current risk
        /// assessment document id from ModelGlobals. Each link is added to the context and to the
        /// visible list before the single save.
        /// </summary>
        void popupVM_SelezioneCompletata(object sender, EventArgs e)
        {
            try
            {
                // If the sender is not an ArgomentiViewModel, the cast gives null and the loop
                // throws into the catch.
                Popup.ArgomentiViewModel popupVM = sender as Popup.ArgomentiViewModel;

                foreach (var item in popupVM.LstArgomenti.Where(x => x.IsSelected))
                {
                    var argomentoMansione = new mansioni_elenco_argomenti()
                    {
                        DettaglioMansione = _parent.CurrentMansione,
                        Argomento = item,
                        FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente
                    };

                    MansioniRepository.AggiungiArgomento(_db, argomentoMansione);

                    // Reading LstArgomentiMansione loads the list if it is not cached yet, so the
                    // new link is added to the loaded links.
                    LstArgomentiMansione.Add(argomentoMansione);
                }


                // One SaveChanges stores all picked links together; if it throws, the catch takes
                // the links out of the context and the list, and the picker stays open.
                _db.SaveChanges();

                // The picker closes only after the save succeeds.
                popupVM.Chiudi();
            }
            catch (Exception ex)
            {
                // Links still at Id 0 are the ones the failed save did not store. For example, if
                // two topics were picked and SaveChanges threw, both are undone in the context and
                // removed from the list. ToList takes a copy first, so removing items does not
                // change the collection being enumerated.
                foreach (var item in LstArgomentiMansione.Where(x => x.Id == 0).ToList()) { _db.Undo(item); LstArgomentiMansione.Remove(item); }
                HandleError(this, "Errore aggiunta corsi all'evento", ex);
            }
        }

        /// <summary>
        /// Nothing happens if IsValid fails. An Id of 0 means the link is not stored yet, so it is
        /// added through the repository first. Otherwise SaveChanges just writes the edits the
        /// context tracks on the existing link. Clearing CurrentItem after success turns the
        /// editing commands off.
        /// </summary>
        private void Save()
        {
            try
            {
                if (_currentItem.IsValid())
                {
                    if (this.CurrentItem.Id == 0)
                    {
                        MansioniRepository.AggiungiArgomento(_db, _currentItem);

                        // If saving throws, the new item stays in the context and selected, so it
                        // can be corrected and saved again; the guard keeps it listed once.
                        if (!this.LstArgomentiMansione.Contains(_currentItem)) this.LstArgomentiMansione.Add(_currentItem);
                    }

                    _db.SaveChanges();

                    this.CurrentItem = null;

                    this.ShowInfo("Dati salvati correttamente");
                }

            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio argomento mansione", ex);
            }
        }

        /// <summary>
        /// The list entry is removed only after SaveChanges succeeds. On failure the link stays
        /// listed, and Undo reverts the pending removal in the context and clears the selection.
        /// </summary>
        private void Delete()
        {
            try
            {
                if (AskQuestion("Rimuovere il argomento selezionato dalla mansione?") == MessageBoxResult.Yes)
                {
                    MansioniRepository.RimuoviArgomento(_db, _currentItem);

                    _db.SaveChanges();

                    this.LstArgomentiMansione.Remove(_currentItem);

                    this.CurrentItem = null;
                }

            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione argomento mansione", ex);
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // Reverts the tracked state of the selected link and then drops the selection.
                // Delete's failure path uses it too.
                _db.Undo(_currentItem);

                this.CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche argomento mansione", ex);
            }
        }

        #endregion // Private Methods

        #region Public Members

        public MansioniViewModel Parent
        {
            get { return _parent; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;

                // Raises the notice on every set, even when the value is unchanged.
                OnPropertyChanged(this.NameOf(p => p.IsSelected));
            }
        }

        public mansioni_elenco_argomenti CurrentItem
        {
            get { return _currentItem; }
            set
            {
                _currentItem = value;

                OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                // FieldsEnabled depends on CurrentItem, so its notice is raised here too.
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public ObservableCollection<mansioni_elenco_argomenti> LstArgomentiMansione
        {
            get
            {
                // Returns null while the parent has no current role. Otherwise the list loads once
                // per role, until the parent changes CurrentMansione.
                if (_lstArgomentiMansione == null
                    && this.Parent.CurrentMansione != null)
                {
                    _lstArgomentiMansione = new ObservableCollection<mansioni_elenco_argomenti>(MansioniRepository.GetArgomenti(_db, this.Parent.CurrentMansione.id));
                }

                return _lstArgomentiMansione;
            }
        }
        
        public bool FieldsEnabled
        {
            get
            {
                return this.CurrentItem != null;
            }
        }

        #endregion // Public Members

        #region Commands

        public ICommand NewCommand
        {
            get
            {
                // Each command is created on first read and reused. New has no CanExecute, so it
                // is always enabled.
                if (_newCommand == null)
                {
                    _newCommand = new RelayCommand(param => this.New());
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
                    // CanExecute ties Save to a selected link, which is the same rule as
                    // FieldsEnabled.
                    _saveCommand = new RelayCommand(param => this.Save(), (param) => this.CurrentItem != null);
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
                    _deleteCommand = new RelayCommand(param => this.Delete(), (param) => this.CurrentItem != null);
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
                    _undoCommand = new RelayCommand(param => this.Undo(), (param) => this.CurrentItem != null);
                }
                return _undoCommand;
            }
        }

        #endregion // Commands
    }
}
