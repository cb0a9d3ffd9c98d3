/*
 * Edits mezzi records and, for the selected one, its links to rischi and to corsi that belong to
 * the current risk document. Every list, command and popup here goes through one TELLEZAModel
 * context. Selecting a record through CurrentItem nulls the cached link lists, so they are rebuilt
 * from that record and filtered by ModelGlobals' current document id; a successful save or an undo
 * sets the selection back to null, which disables the detail fields. Each section follows the same
 * cycle: New builds an unsaved object with id 0, Save adds it to the context and the cached list
 * or stores an existing one, Delete asks for confirmation before removing, and Undo hands the
 * object to db.Undo and clears the selection. The view model subscribes to document-change
 * notifications in its constructor and unsubscribes in CleanupBeforeClose.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Interfaces;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using VallaTix.DAL.Repository.Anagrafiche;
using VallaTix.WPF.View.Popup;
using VallaTix.WPF.ViewModel.Popup;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using EVNODOR.Commons.ExtensionMethods;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class MezziViewModel : WorkspaceViewModel, INeedDocumentoRischioChangedNotifications
    {
        /// <summary>
        /// Cached list of mezzi records: null until LstItems is first read, and set back to null by
        /// DocumentoRischioChanged so the next read reloads it.
        /// </summary>
        private ObservableCollection<mezzi> _lstItems;
        private mezzi _currentItem;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        /// <summary>
        /// Links of the selected record that belong to the current document. It is null until read
        /// and is reset whenever the selection or the document changes.
        /// </summary>
        private ObservableCollection<mezzi_elenco_rischi> _lstRischiAssociati;
        private mezzi_elenco_rischi _currentRischioAssociato;
        /// <summary>
        /// Rischi offered for a link, loaded on first read and never reset for the life of this
        /// instance.
        /// </summary>
        private IList<rischi> _lstRischi;
        private RelayCommand _newRischioCommand;
        private RelayCommand _saveRischioCommand;
        private RelayCommand _deleteRischioCommand;
        private RelayCommand _undoRischioCommand;
        private RelayCommand _selezionaGradoRischioCommand;

        /// <summary>
        /// Same caching as the risk links: built from the selected record on first read and nulled
        /// on every selection or document change.
        /// </summary>
        private ObservableCollection<mezzi_elenco_corsi> _lstCorsiAssociati;
        private mezzi_elenco_corsi _currentCorsoAssociato;
        /// <summary>
        /// Active corsi offered for a link, loaded once on first read.
        /// </summary>
        private IList<corsi> _lstCorsi;
        private RelayCommand _newCorsoCommand;
        private RelayCommand _saveCorsoCommand;
        private RelayCommand _deleteCorsoCommand;
        private RelayCommand _undoCorsoCommand;

        /// <summary>
        /// All queries, adds, deletes and SaveChanges calls in this class use this one context, and
        /// it is also passed to the grade popup. The objects shown in the grids are therefore the
        /// same objects that SaveChanges writes.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        public MezziViewModel()
        {
            DisplayName = "Mezzi";
            OpenOnce = true;

            BackgroundColor = new SolidColorBrush(App.AnagraficheBackColor);
            // Paired with the unsubscribe in CleanupBeforeClose. Without that call, a closed
            // instance would still be registered for DocumentoRischioChanged.
            ModelGlobals.Instance.SubscribeDocumentoRischioChangedNotification(this);
        }

        #region Command Methods
        private void New()
        {
            try
            {
                // The new object has id 0, which is how Save knows it must add it. Assigning it
                // through the property also refreshes both link lists for the new object; New does
                // not save or undo the previous selection.
                CurrentItem = new mezzi();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuovo mezzo", ex);
            }
        }

        private void Save()
        {
            try
            {
                // When IsValid returns false, nothing is written and no message is shown; the
                // record stays selected so it can be corrected.
                if (_currentItem.IsValid())
                {
                    // An id of 0 marks a record that has never been stored. For an existing record
                    // no entity state is set here, so SaveChanges writes only the changes the
                    // context already holds.
                    if (CurrentItem.id == 0)
                    {
                        MezziRepository.Add(db, _currentItem);
                        if (!LstItems.Contains(_currentItem)) LstItems.Add(_currentItem);
                    }
                    db.SaveChanges();
                    // Clearing the selection disables the fields and nulls both link lists, so the
                    // user must pick the record again to keep working on it.
                    CurrentItem = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                // A new vehicle that could not be stored leaves the context, so no later save
                // inserts it; it stays listed and selected, and the next Save adds it again.
                if (_currentItem.id == 0) { db.Undo(_currentItem); }
                HandleError(this, "Errore salvataggio mezzo", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Any answer other than Yes leaves the record, the list and the selection
                // untouched.
                if (AskQuestion("Eliminare il mezzo selezionato?") == MessageBoxResult.Yes)
                {
                    MezziRepository.Delete(db, _currentItem);
                    db.SaveChanges();
                    // The row is removed from the grid only after SaveChanges succeeds, so a
                    // failed delete leaves it listed.
                    LstItems.Remove(_currentItem);
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione mezzo", ex);
                // After the error is shown, the record is handed to db.Undo and deselected; if
                // that call also throws, Undo reports a second error of its own.
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // Called from the Undo command or from Delete's catch block. The selection is
                // cleared only when db.Undo returns without throwing.
                db.Undo(CurrentItem);
                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche mezzo", ex);
            }
        }
        #endregion

        public ObservableCollection<mezzi> LstItems
        {
            get
            {
                if (_lstItems == null)
                {
                    // Read from the context on first access. Later adds and removes go through
                    // this collection, so the grid updates without another query.
                    _lstItems = new ObservableCollection<mezzi>(MezziRepository.Get(db));
                }
                return _lstItems;
            }
        }

        public mezzi CurrentItem
        {
            get
            {
                return _currentItem;
            }
            set
            {
                // The refresh calls come after the notifications and null the cached link lists.
                // This way the next reads of LstRischiAssociati and LstCorsiAssociati are built
                // from the new value, or return null when it is null.
                _currentItem = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
                RefreshRischiAssociati();
                RefreshCorsiAssociati();
            }
        }

        public bool FieldsEnabled
        {
            get
            {
                // Has no change notification of its own; the CurrentItem setter raises it, so it
                // is re-read on every selection change.
                return _currentItem != null;
            }
        }

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    // Has no CanExecute, so a new record can be started at any time, even while
                    // another is selected.
                    _newCommand = new RelayCommand(obj => New());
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
                    // Save, Delete and Undo are enabled as soon as any record is selected,
                    // including a new one with id 0.
                    _saveCommand = new RelayCommand(obj => Save(), obj => _currentItem != null);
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
                    _deleteCommand = new RelayCommand(obj => Delete(), obj => _currentItem != null);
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
                    _undoCommand = new RelayCommand(obj => Undo(), obj => CurrentItem != null);
                }
                return _undoCommand;
            }
        }

        public ObservableCollection<mezzi_elenco_rischi> LstRischiAssociati
        {
            get
            {
                // With no record selected, this returns null. For example, if the current document
                // id is 3 and the record has links with FK_DocumentoValutazioneRischio 3, 3 and 4,
                // the list holds the first two. The id is read when the list is built, so after a
                // document change the list must be reset to pick up the new id.
                if (_lstRischiAssociati == null && _currentItem != null)
                {
                    // Solo quelli del documento corrente
                    _lstRischiAssociati = new ObservableCollection<mezzi_elenco_rischi>(
                        _currentItem.RischiAssociati.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente));
                }
                return _lstRischiAssociati;
            }
        }

        public mezzi_elenco_rischi CurrentRischioAssociato
        {
            get
            {
                return _currentRischioAssociato;
            }
            set
            {
                // Changing the selected link leaves CurrentItem and the link list alone. Only the
                // link detail fields react, through RischioFieldsEnabled.
                _currentRischioAssociato = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentRischioAssociato));
                OnPropertyChanged(this.NameOf(p => p.RischioFieldsEnabled));
            }
        }

        public bool RischioFieldsEnabled
        {
            get
            {
                return _currentRischioAssociato != null;
            }
        }

        public IList<rischi> LstRischi
        {
            get
            {
                if (_lstRischi == null)
                {
                    // Passes true to the repository. The result is kept for the life of this
                    // instance, so later changes to rischi are not reloaded here.
                    _lstRischi = RischiRepository.Get(db, true);
                }
                return _lstRischi;
            }
        }

        private void RefreshRischiAssociati()
        {
            // Nulling the field, rather than clearing the collection, makes the getter rebuild the
            // list for the current record and document when the notification causes bindings to
            // read it.
            _lstRischiAssociati = null;
            OnPropertyChanged(this.NameOf(p => p.LstRischiAssociati));
        }

        public override void CleanupBeforeClose()
        {
            // Unsubscribes before the base cleanup runs, so no document change reaches this
            // instance once it has closed.
            ModelGlobals.Instance.UnSubscribeDocumentoRischioChangedNotification(this);
            base.CleanupBeforeClose();
        }

        #region Commands Methods
        private void NewRischio()
        {
            try
            {
                // The link carries the current document id and the selected record, but it is not
                // added to the context or the list until SaveRischio runs. Its id stays 0, which
                // keeps DeleteRischioCommand disabled.
                CurrentRischioAssociato = new mezzi_elenco_rischi()
                {
                    FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente,
                    Mezzo = CurrentItem
                };
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore associazione nuovo rischio", ex);
            }
        }

        private void SaveRischio()
        {
            try
            {
                // An invalid link is skipped without a message and stays selected.
                if (_currentRischioAssociato.IsValid())
                {
                    if (_currentRischioAssociato.id == 0)
                    {
                        MezziRepository.AggiungiRischio(db, _currentRischioAssociato);
                        // Adding to the cached filtered list keeps the grid up to date without
                        // re-reading the item's links. If saving throws, the new link stays in the
                        // context and selected, so it can be corrected and saved again; the guard
                        // keeps it listed once.
                        if (!LstRischiAssociati.Contains(_currentRischioAssociato)) LstRischiAssociati.Add(_currentRischioAssociato);
                    }
                    else
                    {
                        // Marking an existing link Modified makes SaveChanges write all its
                        // values, whether or not the context noticed the edit, such as a grade set
                        // from the popup.
                        db.Entry(_currentRischioAssociato).State = System.Data.Entity.EntityState.Modified;
                    }
                    db.SaveChanges();
                    // Only the link selection is cleared; the mezzi record stays selected with its
                    // link list intact.
                    CurrentRischioAssociato = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio rischio associato", ex);
            }
        }

        private void DeleteRischio()
        {
            try
            {
                if (AskQuestion("Eliminare l'associazione con il rischio selezionato?") == MessageBoxResult.Yes)
                {
                    // The grid row is removed only after SaveChanges succeeds. On failure,
                    // UndoRischio deselects the link.
                    MezziRepository.RimuoviRischio(db, _currentRischioAssociato);
                    db.SaveChanges();
                    LstRischiAssociati.Remove(_currentRischioAssociato);
                    CurrentRischioAssociato = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione rischio associato", ex);
                UndoRischio();
            }
        }

        private void UndoRischio()
        {
            try
            {
                // Reached from the undo command or after a failed delete. The selection is cleared
                // only if db.Undo does not throw.
                db.Undo(CurrentRischioAssociato);
                CurrentRischioAssociato = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche rischio associato", ex);
            }
        }

        private void SelezionaGradoRischio()
        {
            try
            {
                // The popup works on this view model's own context instead of a separate one.
                var popupVM = new SelezioneGradoRischioViewModel(db);
                // A fresh popup view model is built on each call, so the handler is attached once
                // per dialog.
                popupVM.GradoRischioSelezionato += popupVM_GradoRischioSelezionato;
                var view = new SelezioneGradoRischioView { DataContext = popupVM };

                // ShowDialog blocks until the popup closes. The grade is applied by the event
                // handler while the dialog is open, not after this call returns.
                view.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore selezione grado di rischio", ex);
            }
        }

        void popupVM_GradoRischioSelezionato(object sender, EventArgs e)
        {
            try
            {
                var popupVM = sender as SelezioneGradoRischioViewModel;
                // The grade is only set on the selected link and is written when SaveRischio runs.
                // If sender is not a SelezioneGradoRischioViewModel, popupVM is null; the
                // exception then goes to HandleError and Chiudi is never reached, so the popup
                // stays open.
                CurrentRischioAssociato.GradoRischio = popupVM.GradoRischio;
                popupVM.Chiudi();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore selezione grado di rischio", ex);
            }
        }
        #endregion

        #region Command Properties
        public ICommand NewRischioCommand
        {
            get
            {
                if (_newRischioCommand == null)
                {
                    _newRischioCommand = new RelayCommand(obj => NewRischio(),
                        obj => CurrentItem != null);
                }
                return _newRischioCommand;
            }
        }
        public ICommand SaveRischioCommand
        {
            get
            {
                if (_saveRischioCommand == null)
                {
                    _saveRischioCommand = new RelayCommand(obj => SaveRischio(),
                        obj => CurrentItem != null && CurrentRischioAssociato != null);
                }
                return _saveRischioCommand;
            }
        }
        public ICommand UndoRischioCommand
        {
            get
            {
                if (_undoRischioCommand == null)
                {
                    _undoRischioCommand = new RelayCommand(obj => UndoRischio(), obj => CurrentRischioAssociato != null);
                }
                return _undoRischioCommand;
            }
        }
        public ICommand DeleteRischioCommand
        {
            get
            {
                if (_deleteRischioCommand == null)
                {
                    // Requires id > 0: an unsaved link, with id 0, can only be undone, never
                    // deleted.
                    _deleteRischioCommand = new RelayCommand(obj => DeleteRischio(), obj => CurrentItem != null && CurrentRischioAssociato != null && CurrentRischioAssociato.id > 0);
                }
                return _deleteRischioCommand;
            }
        }
        public ICommand SelezionaGradoRischioCommand
        {
            get
            {
                if (_selezionaGradoRischioCommand == null)
                {
                    // Enabled only with a risk link selected, since the handler sets its grade.
                    _selezionaGradoRischioCommand = new RelayCommand(obj => SelezionaGradoRischio(),
                        obj => CurrentItem != null && CurrentRischioAssociato != null);
                }
                return _selezionaGradoRischioCommand;
            }
        }
        #endregion

        #region Corsi
        public ObservableCollection<mezzi_elenco_corsi> LstCorsiAssociati
        {
            get
            {
                // Built like LstRischiAssociati: null while no record is selected, otherwise the
                // record's CorsiAssociati whose document id matches the current one at build time.
                if (_lstCorsiAssociati == null && _currentItem != null)
                {
                    // Solo quelli del documento corrente
                    _lstCorsiAssociati = new ObservableCollection<mezzi_elenco_corsi>(
                        _currentItem.CorsiAssociati.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente));
                }
                return _lstCorsiAssociati;
            }
        }

        public mezzi_elenco_corsi CurrentCorsoAssociato
        {
            get
            {
                return _currentCorsoAssociato;
            }
            set
            {
                _currentCorsoAssociato = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentCorsoAssociato));
                OnPropertyChanged(this.NameOf(p => p.CorsoFieldsEnabled));
            }
        }

        public bool CorsoFieldsEnabled
        {
            get
            {
                return _currentCorsoAssociato != null;
            }
        }

        public IList<corsi> LstCorsi
        {
            get
            {
                if (_lstCorsi == null)
                {
                    // Keeps only corsi with attivo set, sorted by nome. Unlike the link lists,
                    // this list is not reset on a document change, so a corso that becomes
                    // inactive after loading is still offered by this instance.
                    _lstCorsi = CorsiRepository.Get(db).Where(x => x.attivo).OrderBy(x => x.nome).ToList();
                }
                return _lstCorsi;
            }
        }

        private void RefreshCorsiAssociati()
        {
            _lstCorsiAssociati = null;
            OnPropertyChanged(this.NameOf(p => p.LstCorsiAssociati));
        }

        #region Commands Methods
        private void NewCorso()
        {
            try
            {
                // Like NewRischio, the link stays outside the context with id 0 until SaveCorso
                // adds it, which keeps DeleteCorsoCommand disabled.
                CurrentCorsoAssociato = new mezzi_elenco_corsi()
                {
                    FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente,
                    Mezzo = CurrentItem
                };
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore associazione nuovo corso", ex);
            }
        }

        private void SaveCorso()
        {
            try
            {
                // An invalid link is skipped silently and stays selected.
                if (_currentCorsoAssociato.IsValid())
                {
                    if (_currentCorsoAssociato.id == 0)
                    {
                        MezziRepository.AggiungiCorso(db, _currentCorsoAssociato);
                        // If saving throws, the new link stays in the context and selected, so it
                        // can be corrected and saved again; the guard keeps it listed once.
                        if (!LstCorsiAssociati.Contains(_currentCorsoAssociato)) LstCorsiAssociati.Add(_currentCorsoAssociato);
                    }
                    else
                    {
                        // Marked Modified so that all values of the existing link are written.
                        db.Entry(_currentCorsoAssociato).State = System.Data.Entity.EntityState.Modified;
                    }
                    db.SaveChanges();
                    CurrentCorsoAssociato = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio corso associato", ex);
            }
        }

        private void DeleteCorso()
        {
            try
            {
                if (AskQuestion("Eliminare l'associazione con il corso selezionato?") == MessageBoxResult.Yes)
                {
                    MezziRepository.RimuoviCorso(db, _currentCorsoAssociato);
                    db.SaveChanges();
                    // Removed from the grid only after SaveChanges succeeds; on failure UndoCorso
                    // deselects the link.
                    LstCorsiAssociati.Remove(_currentCorsoAssociato);
                    CurrentCorsoAssociato = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione corso associato", ex);
                UndoCorso();
            }
        }

        private void UndoCorso()
        {
            try
            {
                // The selection is cleared only if db.Undo returns normally.
                db.Undo(CurrentCorsoAssociato);
                CurrentCorsoAssociato = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche corso associato", ex);
            }
        }
        #endregion

        #region Command Properties
        public ICommand NewCorsoCommand
        {
            get
            {
                if (_newCorsoCommand == null)
                {
                    _newCorsoCommand = new RelayCommand(obj => NewCorso(),
                        obj => CurrentItem != null);
                }
                return _newCorsoCommand;
            }
        }
        public ICommand SaveCorsoCommand
        {
            get
            {
                if (_saveCorsoCommand == null)
                {
                    _saveCorsoCommand = new RelayCommand(obj => SaveCorso(),
                        obj => CurrentItem != null && CurrentCorsoAssociato != null);
                }
                return _saveCorsoCommand;
            }
        }
        public ICommand UndoCorsoCommand
        {
            get
            {
                if (_undoCorsoCommand == null)
                {
                    _undoCorsoCommand = new RelayCommand(obj => UndoCorso(), obj => CurrentCorsoAssociato != null);
                }
                return _undoCorsoCommand;
            }
        }
        public ICommand DeleteCorsoCommand
        {
            get
            {
                if (_deleteCorsoCommand == null)
                {
                    // An unsaved link with id 0 cannot be deleted, only undone.
                    _deleteCorsoCommand = new RelayCommand(obj => DeleteCorso(), obj => CurrentItem != null && CurrentCorsoAssociato != null && CurrentCorsoAssociato.id > 0);
                }
                return _deleteCorsoCommand;
            }
        }
        #endregion
        #endregion

        #region INeedDocumentoRischioChangedNotifications Members

        /// <summary>
        /// Both link lists and the record list are nulled, and LstItems is notified so bindings
        /// reload it through the shared context. CurrentItem is kept, so its link lists are rebuilt
        /// for the new document id on their next read.
        /// </summary>
        public void DocumentoRischioChanged()
        {
            RefreshRischiAssociati();
            RefreshCorsiAssociati();
            _lstItems = null;
            OnPropertyChanged(this.NameOf(p => p.LstItems));
        }

        #endregion
    }
}
