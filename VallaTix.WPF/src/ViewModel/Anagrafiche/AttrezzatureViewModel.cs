/*
 * Edits the equipment register: a list of equipment records with one selected item, plus two child
 * lists of risk links and course links for that item, each with its own New, Save, Delete and Undo
 * commands. All reads and writes go through the single data context in db, so pending changes from
 * any list are written by whichever SaveChanges runs next. Selecting an item clears both child
 * selections and makes both child lists rebuild on their next read, filtered to the current risk
 * assessment document. A change of that document, delivered through the global subscription, makes
 * the equipment list and both child lists reload on their next read.
 */
using EVNODOR.Commons.ExtensionMethods;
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

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class AttrezzatureViewModel : WorkspaceViewModel, INeedDocumentoRischioChangedNotifications
    {
        /// <summary>
        /// One data context per view model, shared by every list, every command and the grade popup
        /// opened from here.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        public AttrezzatureViewModel()
        {
            this.DisplayName = "Attrezzature";
            this.OpenOnce = true;
            this.BackgroundColor = new System.Windows.Media.SolidColorBrush(App.AnagraficheBackColor);

            // Registers for risk document change callbacks; CleanupBeforeClose removes this
            // registration, so the two calls stay paired.
            ModelGlobals.Instance.SubscribeDocumentoRischioChangedNotification(this);
        }

        #region Anagrafica

        /// <summary>
        /// Loaded lazily by LstItems; setting it to null makes the next read query the repository
        /// again.
        /// </summary>
        private ObservableCollection<attrezzature> _lstItems;
        /// <summary>
        /// Selected equipment; null means nothing is selected, which disables Save, Delete, Undo
        /// and the edit fields.
        /// </summary>
        private attrezzature _currentItem;

        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;

        private void New()
        {
            try
            {
                // A new record has id 0 and is neither in the context nor in the list yet; only
                // Save adds it to both.
                CurrentItem = new attrezzature();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuova attrezzatura", ex);
            }
        }

        private void Save()
        {
            try
            {
                // If validation fails nothing is written and the item stays selected, so the user
                // can correct it and save again.
                if (_currentItem.IsValid())
                {
                    // id 0 marks a record never stored; only such records go through the
                    // repository's Add, while a stored record's edits are written by SaveChanges
                    // alone.
                    if (CurrentItem.id == 0)
                    {
                        AttrezzatureRepository.Add(db, _currentItem);

                        // Added to the list before SaveChanges; the guard keeps it listed once when
                        // a failed save is retried.
                        if (!LstItems.Contains(_currentItem)) LstItems.Add(_currentItem);
                    }

                    // Writes every pending change in the shared context, not only this item.
                    db.SaveChanges();

                    // Clearing the selection also clears both child selections and both child
                    // lists through the CurrentItem setter.
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                // A new item that could not be stored leaves the context, so no later save inserts
                // it; it stays listed and selected, and the next Save adds it again.
                if (_currentItem.id == 0) { db.Undo(_currentItem); }
                HandleError(this, "Errore salvataggio attrezzatura", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Only a Yes answer deletes; any other answer leaves the item, the list and the
                // selection as they are.
                if (AskQuestion("Eliminare l'attrezzatura selezionato?") == MessageBoxResult.Yes)
                {
                    AttrezzatureRepository.Delete(db, _currentItem);
                    db.SaveChanges();

                    // The row leaves the list only after SaveChanges succeeds, so a failed delete
                    // keeps it visible.
                    LstItems.Remove(_currentItem);
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione attrezzatura", ex);
                // After the error is reported, Undo runs db.Undo on the item and clears the
                // selection.
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // Works on the selected item only; the list is not reloaded, so the row stays
                // visible.
                db.Undo(_currentItem);

                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche attrezzatura", ex);
            }
        }

        #region Properties
        public ObservableCollection<attrezzature> LstItems
        {
            get
            {
                if (_lstItems == null)
                {
                    // Built on first read; DocumentoRischioChanged nulls the field and raises the
                    // change, so the binding reads this getter again and a fresh query runs.
                    _lstItems = new ObservableCollection<attrezzature>(AttrezzatureRepository.Get(db));
                }

                return _lstItems;
            }
        }
        public attrezzature CurrentItem
        {
            get { return _currentItem; }
            set
            {
                // No equality check: assigning the same item again still raises every notification
                // and rebuilds the child lists.
                _currentItem = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                // FieldsEnabled depends only on the selection, so it is announced together with
                // it.
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));

                // Both association lists depend on the selected item, so they are invalidated on
                // every selection change, including to null; the selected links belong to the
                // previous item, so they are dropped too.
                CurrentRischioAssociato = null;
                CurrentCorsoAssociato = null;
                // The Refresh methods only null their cache and notify; each list is rebuilt when
                // the view next reads it.
                RefreshRischiAssociati();

                RefreshCorsiAssociati();
            }
        }
        public bool FieldsEnabled
        {
            // True for any selected item, whether stored or new.
            get { return _currentItem != null; }
        }
        #endregion

        #region Commands
        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    // No CanExecute predicate, so New is always enabled and replaces whatever is
                    // selected.
                    _newCommand = new RelayCommand(param => New());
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
                    // Save, Delete and Undo all require a selection, since each uses _currentItem
                    // without a null check.
                    _saveCommand = new RelayCommand(param => Save(), param => _currentItem != null);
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
                    // The predicate checks only for a selection, so Delete is enabled for new
                    // unsaved items too.
                    _deleteCommand = new RelayCommand(param => Delete(), param => _currentItem != null);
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
                    _undoCommand = new RelayCommand(param => Undo(), param => _currentItem != null);
                }

                return _undoCommand;
            }
        }
        #endregion

        #endregion

        #region Rischi associati

        /// <summary>
        /// Links of the selected item for the current document only; null whenever no item is
        /// selected.
        /// </summary>
        private ObservableCollection<attrezzature_elenco_rischi> _lstRischiAssociati;
        private attrezzature_elenco_rischi _currentRischioAssociato;
        /// <summary>
        /// All risks offered for picking; loaded once and not reset by document changes.
        /// </summary>
        private IList<rischi> _lstRischi;

        private RelayCommand _newRischioCommand;
        private RelayCommand _saveRischioCommand;
        private RelayCommand _deleteRischioCommand;
        private RelayCommand _undoRischioCommand;
        private RelayCommand _selezionaGradoRischioCommand;

        private void RefreshRischiAssociati()
        {
            // Nulls the cache and notifies; the getter rebuilds it from the selected item when
            // next read.
            _lstRischiAssociati = null;

            OnPropertyChanged(this.NameOf(p => p.LstRischiAssociati));
        }

        /// <summary>
        /// Runs through the subscription when the current risk assessment document changes: the
        /// equipment list reloads and both child lists rebuild with the new document filter, while
        /// the picker lists LstRischi and LstCorsi are kept.
        /// </summary>
        public void DocumentoRischioChanged()
        {
            _lstItems = null;
            OnPropertyChanged(this.NameOf(p => p.LstItems));

            RefreshRischiAssociati();

            RefreshCorsiAssociati();
        }

        public override void CleanupBeforeClose()
        {
            // Unsubscribes before the base cleanup, so document changes no longer reach this view
            // model once it is closed.
            ModelGlobals.Instance.UnSubscribeDocumentoRischioChangedNotification(this);

            base.CleanupBeforeClose();
        }

        private void NewRischio()
        {
            try
            {
                // The new link carries the current document id, so it passes the list filter, and
                // points at the selected equipment; it enters the context only in SaveRischio.
                CurrentRischioAssociato = new attrezzature_elenco_rischi()
                {
                    FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente,
                    Attrezzatura = CurrentItem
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
                // An invalid link is neither written nor deselected, so it can be corrected in
                // place.
                if (_currentRischioAssociato.IsValid())
                {
                    // id 0 marks a link never stored; AggiungiRischio hands it to the context.
                    if (_currentRischioAssociato.id == 0)
                    {
                        AttrezzatureRepository.AggiungiRischio(db, _currentRischioAssociato);                     

                        // If saving throws, the new link stays in the context and selected, so it
                        // can be corrected and saved again; the guard keeps it listed once.
                        if (!LstRischiAssociati.Contains(_currentRischioAssociato)) LstRischiAssociati.Add(_currentRischioAssociato);
                    }
                    else
                    {
                        // A stored link is marked Modified, so SaveChanges writes an update of all
                        // its columns whether or not an edit was detected.
                        db.Entry(_currentRischioAssociato).State = System.Data.Entity.EntityState.Modified;
                    } 
                    
                    db.SaveChanges();

                    // Clearing only the link selection closes the link editor and keeps the
                    // equipment selected.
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
                // Only a Yes answer removes the link.
                if (AskQuestion("Eliminare l'associazione con il rischio selezionato?") == MessageBoxResult.Yes)
                {
                    AttrezzatureRepository.RimuoviRischio(db, _currentRischioAssociato);
                    db.SaveChanges();

                    // The link leaves the list only after the database delete succeeds.
                    LstRischiAssociati.Remove(_currentRischioAssociato);
                    CurrentRischioAssociato = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione rischio associato", ex);
                // After the error is reported, UndoRischio runs db.Undo on the link and clears the
                // link selection.
                UndoRischio();
            }
        }

        private void UndoRischio()
        {
            try
            {
                // Affects only the link; the selected equipment and the link list stay as they
                // are.
                db.Undo(_currentRischioAssociato);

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
                // The popup gets the shared context rather than one of its own.
                SelezioneGradoRischioViewModel popupVM = new SelezioneGradoRischioViewModel(db);

                popupVM.GradoRischioSelezionato += popupVM_GradoRischioSelezionato;

                SelezioneGradoRischioView popup = new SelezioneGradoRischioView() { DataContext = popupVM };

                // ShowDialog blocks until the popup closes; the handler below runs while it is
                // open, when a grade is picked.
                popup.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore selezione grado di rischio", ex);
            }
        }

        /// <summary>
        /// Copies the picked grade onto the selected link and closes the popup; the change reaches
        /// the database only through a later SaveRischio.
        /// </summary>
        void popupVM_GradoRischioSelezionato(object sender, EventArgs e)
        {
            try
            {
                SelezioneGradoRischioViewModel popupVM = sender as SelezioneGradoRischioViewModel;

                // A risk link is selected: the command that opens the popup requires one.
                CurrentRischioAssociato.GradoRischio = popupVM.GradoRischio;

                popupVM.Chiudi();

            }
            catch (Exception ex)
            {
                HandleError(this, "Errore selezione grado di rischio", ex);
            }
        }

        #region Properties

        public ObservableCollection<attrezzature_elenco_rischi> LstRischiAssociati
        {
            get
            {
                // Returns null, not an empty list, when no item is selected. Example: with current
                // document 5, an item with risk links under documents 5 and 7 lists only the
                // document 5 links.
                if (_lstRischiAssociati == null && _currentItem != null)
                {
                    _lstRischiAssociati = new ObservableCollection<attrezzature_elenco_rischi>(
                                                from x in _currentItem.RischiAssociati
                                                where x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente
                                                select x);

                }

                return _lstRischiAssociati;
            }

        }

        public attrezzature_elenco_rischi CurrentRischioAssociato
        {
            get { return _currentRischioAssociato; }
            set
            {
                // Unlike the CurrentItem setter, changing the link selection leaves every list
                // untouched.
                _currentRischioAssociato = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentRischioAssociato));
                OnPropertyChanged(this.NameOf(p => p.RischioFieldsEnabled));
            }
        }

        public bool RischioFieldsEnabled
        {
            get { return _currentRischioAssociato != null; }
        }

        public IList<rischi> LstRischi
        {
            get
            {
                if (_lstRischi == null)
                {
                    // Queried on first read and then kept for the life of the view model.
                    _lstRischi = RischiRepository.Get(db, true);
                }

                return _lstRischi;
            }
        }

        #endregion

        #region Commands

        public ICommand NewRischioCommand
        {
            get
            {
                if (_newRischioCommand == null)
                {
                    // A new link needs a selected equipment item to point at.
                    _newRischioCommand = new RelayCommand(param => NewRischio(), param => CurrentItem != null);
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
                    _saveRischioCommand = new RelayCommand(param => SaveRischio(), param => CurrentItem != null && CurrentRischioAssociato != null);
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
                    // Undo needs only a selected link, stored or new.
                    _undoRischioCommand = new RelayCommand(param => UndoRischio(), param => CurrentRischioAssociato != null);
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
                    // Only stored links (id > 0) can be deleted; a new unsaved link is dropped
                    // with Undo instead.
                    _deleteRischioCommand = new RelayCommand(param => DeleteRischio(), param => CurrentItem != null && CurrentRischioAssociato != null && CurrentRischioAssociato.id > 0);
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
                    // Enabled only with a risk link selected, since the handler sets its level.
                    _selezionaGradoRischioCommand = new RelayCommand(param => SelezionaGradoRischio(), param => CurrentItem != null && CurrentRischioAssociato != null);
                }

                return _selezionaGradoRischioCommand;
            }
        }


        #endregion

        #endregion

        #region Corsi associati

        /// <summary>
        /// Same rules as the risk links: current document only, null while no item is selected.
        /// </summary>
        private ObservableCollection<attrezzature_elenco_corsi> _lstCorsiAssociati;
        private attrezzature_elenco_corsi _currentCorsoAssociato;
        private IList<corsi> _lstCorsi;

        private RelayCommand _newCorsoCommand;
        private RelayCommand _saveCorsoCommand;
        private RelayCommand _deleteCorsoCommand;
        private RelayCommand _undoCorsoCommand;

        #region Properties

        /// <summary>
        /// Same lazy invalidation as RefreshRischiAssociati.
        /// </summary>
        private void RefreshCorsiAssociati()
        {
            _lstCorsiAssociati = null;

            OnPropertyChanged(this.NameOf(p => p.LstCorsiAssociati));
        }

        public ObservableCollection<attrezzature_elenco_corsi> LstCorsiAssociati
        {
            get
            {
                // Example: with current document 5, the selected item's course links under
                // document 7 are left out.
                if (_lstCorsiAssociati == null && _currentItem != null)
                {
                    _lstCorsiAssociati = new ObservableCollection<attrezzature_elenco_corsi>(
                                                from x in _currentItem.CorsiAssociati
                                                where x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente
                                                select x);

                }

                return _lstCorsiAssociati;
            }
        }

        public attrezzature_elenco_corsi CurrentCorsoAssociato
        {
            get { return _currentCorsoAssociato; }
            set
            {
                _currentCorsoAssociato = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentCorsoAssociato));
                OnPropertyChanged(this.NameOf(p => p.CorsoFieldsEnabled));
            }
        }

        public bool CorsoFieldsEnabled
        {
            get { return _currentCorsoAssociato != null; }
        }

        public IList<corsi> LstCorsi
        {
            get
            {
                if (_lstCorsi == null)
                {
                    // Only active courses, sorted by name, materialized once; course changes made
                    // elsewhere show only in a new instance of this view model.
                    _lstCorsi = CorsiRepository.Get(db).Where(x => x.attivo).OrderBy(x => x.nome).ToList();
                }

                return _lstCorsi;
            }
        }

        #endregion

        #region Funzioni

        private void NewCorso()
        {
            try
            {
                // Same defaults as NewRischio: current document id and the selected equipment.
                CurrentCorsoAssociato = new attrezzature_elenco_corsi()
                {
                    FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente,
                    Attrezzatura = CurrentItem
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
                // An invalid link is neither written nor deselected.
                if (_currentCorsoAssociato.IsValid())
                {
                    if (_currentCorsoAssociato.id == 0)
                    {
                        AttrezzatureRepository.AggiungiCorso(db, _currentCorsoAssociato);

                        // If saving throws, the new link stays in the context and selected, so it
                        // can be corrected and saved again; the guard keeps it listed once.
                        if (!LstCorsiAssociati.Contains(_currentCorsoAssociato)) LstCorsiAssociati.Add(_currentCorsoAssociato);
                    }
                    else
                    {
                        // Marked Modified, so SaveChanges writes an update even when no edit was
                        // detected.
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
                    AttrezzatureRepository.RimuoviCorso(db, _currentCorsoAssociato);
                    db.SaveChanges();

                    // The link leaves the list only after SaveChanges succeeds.
                    LstCorsiAssociati.Remove(_currentCorsoAssociato);
                    CurrentCorsoAssociato = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione corso associato", ex);
                // Same recovery as DeleteRischio: report the error, then undo the link and clear
                // its selection.
                UndoCorso();
            }
        }

        private void UndoCorso()
        {
            try
            {
                db.Undo(_currentCorsoAssociato);

                CurrentCorsoAssociato = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche corso associato", ex);
            }
        }
        #endregion

        #region Commands

        public ICommand NewCorsoCommand
        {
            get
            {
                if (_newCorsoCommand == null)
                {
                    _newCorsoCommand = new RelayCommand(param => NewCorso(), param => CurrentItem != null);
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
                    _saveCorsoCommand = new RelayCommand(param => SaveCorso(), param => CurrentItem != null && CurrentCorsoAssociato != null);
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
                    // Available for new and stored links alike.
                    _undoCorsoCommand = new RelayCommand(param => UndoCorso(), param => CurrentCorsoAssociato != null);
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
                    // Deletion requires a stored link (id > 0); a new one is discarded with Undo.
                    _deleteCorsoCommand = new RelayCommand(param => DeleteCorso(), param => CurrentItem != null && CurrentCorsoAssociato != null && CurrentCorsoAssociato.id > 0);
                }

                return _deleteCorsoCommand;
            }
        }

        #endregion

        #endregion

    }
}
