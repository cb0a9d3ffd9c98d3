/*
 * Lets the user browse, create, edit and delete work places and, for the selected place, manage
 * the risks and courses linked to it under the current risk assessment document. Every read and
 * write goes through one context created per view model. Each SaveChanges therefore stores
 * whatever that context has pending, not only the entity of the command that called it. Selecting
 * a place through CurrentItem clears both link selections and drops the cached link lists, which
 * are rebuilt on their next read and filtered by the current document id. The constructor
 * subscribes to document change notifications and CleanupBeforeClose unsubscribes, so the two
 * calls must stay paired.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using System;
using System.Windows.Media;
using VallaTix.DAL.Repository.Anagrafiche;
using EVNODOR.Commons.ExtensionMethods;
using System.Data.Entity;
using VallaTix.DAL.Repository;
using VallaTix.DAL.Interfaces;
using System.Windows.Controls;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class LuoghiLavoroViewModel : WorkspaceViewModel, INeedDocumentoRischioChangedNotifications
    {
        private ObservableCollection<luoghi_lavoro> _lstItems;
        private luoghi_lavoro _currentItem;

        private RelayCommand _newCommand, _saveCommand, _deleteCommand, _undoCommand;

        /// <summary>
        /// Private context for this workspace; the place list, the lookup lists and the popup
        /// opened by SelezionaGradoRischio all use it, so an entity taken from one can be assigned
        /// to another.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        public LuoghiLavoroViewModel() {
            DisplayName = "Luoghi lavoro";
            OpenOnce = true;
            BackgroundColor = new SolidColorBrush(App.AnagraficheBackColor);

            // Registers this instance for DocumentoRischioChanged; CleanupBeforeClose removes the
            // registration again.
            ModelGlobals.Instance.SubscribeDocumentoRischioChangedNotification(this);
        }
        #region *** LuoghiLavoro ***
        private void New() {
            try {
                // The new place is only held as the selection; it enters the context and LstItems
                // when Save runs and finds id 0.
                this.CurrentItem = new luoghi_lavoro();
            }
            catch (Exception ex) {
                HandleError(this, "Errore creazione nuovo mezzo", ex);
            }
        }
        private void Save() {
            try {
                // When IsValid fails nothing is stored and the place stays selected for
                // correction.
                if (_currentItem.IsValid()) {
                    // id 0 marks an unstored place: it is added to the context and, once, to the
                    // list. A stored place is not added again; SaveChanges writes the edits the
                    // context holds for it.
                    if (this.CurrentItem.id == 0) {
                        LuoghiLavoroRepository.Add(db, _currentItem);
                        if (!this.LstItems.Contains(_currentItem)) this.LstItems.Add(_currentItem);
                    }

                    // Also writes any other pending change in the shared context, not only this
                    // place.
                    db.SaveChanges();
                    // Clearing the selection also resets both link lists and link selections
                    // through the CurrentItem setter.
                    this.CurrentItem = null;
                }
            }
            catch (Exception ex) {
                // A new item that could not be stored leaves the context, so no later save inserts
                // it; it stays listed and selected, and the next Save adds it again.
                if (_currentItem.id == 0) { db.Undo(_currentItem); }
                HandleError(this, "Errore salvataggio mezzo", ex);
            }
        }
        private void Delete() {
            try {
                if (AskQuestion("Eliminare il mezzo selezionato?") == MessageBoxResult.Yes) {
                    // The row leaves LstItems only after SaveChanges succeeds; if it throws,
                    // HandleError runs, the list still shows the row and Undo reverts it.
                    LuoghiLavoroRepository.Delete(db, _currentItem);
                    db.SaveChanges();
                    this.LstItems.Remove(_currentItem);
                    this.CurrentItem = null;
                }
            }
            catch (Exception ex) {
                HandleError(this, "Errore eliminazione mezzo", ex);
                // After the error, Undo hands the place to the context's Undo and clears the
                // selection.
                Undo();
            }
        }
        private void Undo() {
            try {
                // The selection is cleared afterwards, which disables the edit fields and resets
                // the link lists.
                db.Undo(_currentItem);
                this.CurrentItem = null;
            }
            catch (Exception ex) {
                HandleError(this, "Errore annullamento modifiche mezzo", ex);
            }
        }

        public ObservableCollection<luoghi_lavoro> LstItems {
            get {
                // Built on first read from the repository; DocumentoRischioChanged sets the field
                // back to null, so the next read loads it again.
                if (_lstItems == null) {
                    _lstItems = new ObservableCollection<luoghi_lavoro>(
                                LuoghiLavoroRepository.Get(db)
                                );

                }
                return _lstItems;
            }
        }

        public luoghi_lavoro CurrentItem {
            get { return _currentItem; }
            // Setting any item, null included, resets the risk and course lists so they are
            // rebuilt for the new selection, and drops the selected links of the previous item.
            set {
                _currentItem = value;
                this.OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                this.OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
                this.CurrentRischioAssociato = null;
                this.CurrentCorsoAssociato = null;
                RefreshRischiAssociati();
                RefreshCorsiAssociati();
            }
        }

        /// <summary>
        /// Bound to enable the edit fields only while a place is selected.
        /// </summary>
        public bool FieldsEnabled {
            get {
                return _currentItem != null;
            }
        }

        public ICommand NewCommand {
            get {
                if (_newCommand == null) {
                    // No CanExecute, so a new place can always be started, even while another is
                    // selected.
                    _newCommand = new RelayCommand(param => this.New());
                }
                return _newCommand;
            }
        }

        public ICommand SaveCommand {
            get {
                if (_saveCommand == null) {
                    _saveCommand = new RelayCommand(param => this.Save(),
                        param => _currentItem != null
                        );
                }
                return _saveCommand;
            }
        }

        public ICommand DeleteCommand {
            get {
                if (_deleteCommand == null) {
                    // Also enabled for an unsaved place with id 0, unlike DeleteRischioCommand and
                    // DeleteCorsoCommand, which require id > 0.
                    _deleteCommand = new RelayCommand(param => this.Delete(),
                        param => _currentItem != null
                        );
                }
                return _deleteCommand;
            }
        }
        public ICommand UndoCommand {
            get {
                if (_undoCommand == null) {
                    _undoCommand = new RelayCommand(param => this.Undo(),
                        param => _currentItem != null
                        );
                }
                return _undoCommand;
            }
        }

        #endregion ***LuoghiLavoro ***
        #region *** Rischi associati ***
        private ObservableCollection<luoghi_lavoro_elenco_rischi> _lstRischiAssociati;
        public ObservableCollection<luoghi_lavoro_elenco_rischi> LstRischiAssociati {
            get {
                // Stays null while no place is selected. Only links whose
                // FK_DocumentoValutazioneRischio equals the current document id at build time are
                // kept: with current id 7, links of documents 6 and 8 are hidden.
                if (_lstRischiAssociati == null && _currentItem != null) {
                    _lstRischiAssociati = new ObservableCollection<luoghi_lavoro_elenco_rischi>(
                                _currentItem.RischiAssociati.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente)
                                );

                }
                return _lstRischiAssociati;
            }
        }

        private luoghi_lavoro_elenco_rischi _currentRischioAssociato;
        public luoghi_lavoro_elenco_rischi CurrentRischioAssociato {
            get { return _currentRischioAssociato; }
            set {
                _currentRischioAssociato = value;
                this.OnPropertyChanged(this.NameOf(p => p.CurrentRischioAssociato));
                this.OnPropertyChanged(this.NameOf(p => p.RischioFieldsEnabled));
            }
        }

        public bool RischioFieldsEnabled {
            get {
                return _currentRischioAssociato != null;
            }
        }

        private IList<rischi> _lstRischi;
        public IList<rischi> LstRischi {
            get {
                if (_lstRischi == null) {
                    // Loaded once per view model and kept; DocumentoRischioChanged does not reset
                    // it.
                    _lstRischi = RischiRepository.Get(db, true);
                }

                return _lstRischi;
            }
        }

        /// <summary>
        /// Only drops the cache and raises the change; the next read of LstRischiAssociati rebuilds
        /// the list.
        /// </summary>
        private void RefreshRischiAssociati() {
            _lstRischiAssociati = null;
            this.OnPropertyChanged(this.NameOf(p => p.LstRischiAssociati));
        }

        /// <summary>
        /// Resets both link lists and the place list, which are rebuilt on their next read through
        /// the same context; the selected place and the selected links are left as they are.
        /// </summary>
        public void DocumentoRischioChanged() {
            RefreshRischiAssociati();
            RefreshCorsiAssociati();
            _lstItems = null;
            this.OnPropertyChanged(this.NameOf(p => p.LstItems));
        }

        /// <summary>
        /// Undoes the constructor's subscription before the base cleanup runs.
        /// </summary>
        public override void CleanupBeforeClose() {
            ModelGlobals.Instance.UnSubscribeDocumentoRischioChangedNotification(this);
            base.CleanupBeforeClose();
        }

        private void NewRischio() {
            try {
                // The link is stamped with the current document id and the selected place, but
                // stays out of the context and LstRischiAssociati until SaveRischio.
                this.CurrentRischioAssociato = new luoghi_lavoro_elenco_rischi() {
                    FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente,
                    LuogoLavoro = CurrentItem
                };
            }
            catch (Exception ex) {
                HandleError(this, "Errore associazione nuovo rischio", ex);
            }
        }

        private void SaveRischio() {
            try {
                if (_currentRischioAssociato.IsValid()) {
                    // A new link goes to the context through AggiungiRischio and into the list; a
                    // stored link is marked Modified, so SaveChanges writes all of its columns
                    // whether or not its edits were tracked.
                    if (this.CurrentRischioAssociato.id == 0) {
                        LuoghiLavoroRepository.AggiungiRischio(db, _currentRischioAssociato);
                        // If saving throws, the new link stays in the context and selected, so it
                        // can be corrected and saved again; the guard keeps it listed once.
                        if (!this.LstRischiAssociati.Contains(_currentRischioAssociato)) this.LstRischiAssociati.Add(_currentRischioAssociato);
                    }
                    else {
                        db.Entry(_currentRischioAssociato).State = EntityState.Modified;
                    }

                    db.SaveChanges();
                    this.CurrentRischioAssociato = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex) {
                HandleError(this, "Errore salvataggio rischio associato", ex);
            }
        }
        private void DeleteRischio() {
            try {
                if (AskQuestion("Eliminare l'associazione con il rischio selezionato?") == MessageBoxResult.Yes) {
                    // The link leaves the list only after SaveChanges succeeds; on error
                    // UndoRischio hands it to the context's Undo and clears the selection.
                    LuoghiLavoroRepository.RimuoviRischio(db, _currentRischioAssociato);
                    db.SaveChanges();
                    this.LstRischiAssociati.Remove(_currentRischioAssociato);
                    this.CurrentRischioAssociato = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex) {
                HandleError(this, "Errore eliminazione rischio associato", ex);
                UndoRischio();
            }
        }
        private void UndoRischio() {
            try {
                db.Undo(_currentRischioAssociato);
                this.CurrentRischioAssociato = null;
            }
            catch (Exception ex) {
                HandleError(this, "Errore annullamento modifiche rischio associato", ex);
            }
        }

        private void SelezionaGradoRischio() {
            try {
                // The popup gets the same context, so the level it returns comes from the context
                // that will save the link.
                var popupVM = new ViewModel.Popup.SelezioneGradoRischioViewModel(db);
                popupVM.GradoRischioSelezionato += popupVM_GradoRischioSelezionato;

                var popupView = new View.Popup.SelezioneGradoRischioView { DataContext = popupVM };
                // ShowDialog blocks until the popup closes; the chosen level reaches the link
                // through the GradoRischioSelezionato handler, not through a return value.
                popupView.ShowDialog();
            }
            catch (Exception ex) {
                HandleError(this, "Errore selezione grado di rischio", ex);
            }
        }

        private void popupVM_GradoRischioSelezionato(object sender, EventArgs e) {
            try {
                var popupVM = sender as ViewModel.Popup.SelezioneGradoRischioViewModel;
                // Only sets the level on the selected link; it is stored when SaveRischio runs.
                this.CurrentRischioAssociato.GradoRischio = popupVM.GradoRischio;
                popupVM.Chiudi();
            }
            catch (Exception ex) {
                HandleError(this, "Errore selezione grado di rischio", ex);
            }
        }

        private RelayCommand _newRischioCommand, _saveRischioCommand, _deleteRischioCommand, _undoRischioCommand, _selezionaGradoRischioCommand;
        public ICommand NewRischioCommand {
            get {
                if (_newRischioCommand == null) {
                    _newRischioCommand = new RelayCommand(param => this.NewRischio(),
                        param => this.CurrentItem != null
                        );
                }
                return _newRischioCommand;
            }
        }

        public ICommand SaveRischioCommand {
            get {
                if (_saveRischioCommand == null) {
                    _saveRischioCommand = new RelayCommand(param => this.SaveRischio(),
                        param => this.CurrentItem != null && CurrentRischioAssociato != null);

                }
                return _saveRischioCommand;
            }
        }

        public ICommand UndoRischioCommand {
            get {
                if (_undoRischioCommand == null) {
                    _undoRischioCommand = new RelayCommand(param => this.UndoRischio(),
                        param => this.CurrentRischioAssociato != null
                        );
                }
                return _undoRischioCommand;
            }
        }

        public ICommand DeleteRischioCommand {
            get {
                if (_deleteRischioCommand == null) {
                    // Needs id > 0: only a stored link can be deleted, while an unsaved one is
                    // dropped with UndoRischio.
                    _deleteRischioCommand = new RelayCommand(param => this.DeleteRischio(),
                        param => this.CurrentItem != null && CurrentRischioAssociato != null && CurrentRischioAssociato.id > 0
                        );
                }
                return _deleteRischioCommand;
            }
        }

        public ICommand SelezionaGradoRischioCommand {
            get {
                if (_selezionaGradoRischioCommand == null) {
                    // Enabled only with a risk link selected, since the handler sets its level.
                    _selezionaGradoRischioCommand = new RelayCommand(
                        param => this.SelezionaGradoRischio(),
                        param => this.CurrentItem != null && CurrentRischioAssociato != null
                        );

                }
                return _selezionaGradoRischioCommand;
            }
        }


        #endregion ***Rischi associati ***
        #region *** Corsi associati ***
        private ObservableCollection<luoghi_lavoro_elenco_corsi> _lstCorsiAssociati;
        public ObservableCollection<luoghi_lavoro_elenco_corsi> LstCorsiAssociati {
            get {
                // Same rule as LstRischiAssociati: null without a selected place, otherwise only
                // the links of the current document.
                if (_lstCorsiAssociati == null && _currentItem != null) {
                    _lstCorsiAssociati = new ObservableCollection<luoghi_lavoro_elenco_corsi>(
                                _currentItem.CorsiAssociati.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente)
                                );

                }
                return _lstCorsiAssociati;
            }
        }

        private luoghi_lavoro_elenco_corsi _currentCorsoAssociato;
        public luoghi_lavoro_elenco_corsi CurrentCorsoAssociato {
            get { return _currentCorsoAssociato; }
            set {
                _currentCorsoAssociato = value;
                this.OnPropertyChanged(this.NameOf(p => p.CurrentCorsoAssociato));
                this.OnPropertyChanged(this.NameOf(p => p.CorsoFieldsEnabled));
            }
        }

        public bool CorsoFieldsEnabled {
            get {
                return _currentCorsoAssociato != null;
            }
        }

        private IList<corsi> _lstCorsi;
        public IList<corsi> LstCorsi {
            get {
                if (_lstCorsi == null) {
                    // Only active courses, sorted by nome, loaded once and not reset when the
                    // document changes.
                    _lstCorsi = CorsiRepository.Get(db)
                        .Where(x => x.attivo)
                        .OrderBy(x => x.nome)
                        .ToList();
                }

                return _lstCorsi;
            }
        }

        private void RefreshCorsiAssociati() {
            _lstCorsiAssociati = null;
            this.OnPropertyChanged(this.NameOf(p => p.LstCorsiAssociati));
        }

        private void NewCorso() {
            try {
                // Like NewRischio: stamped with the current document and place, and kept out of
                // the context and list until SaveCorso.
                this.CurrentCorsoAssociato = new luoghi_lavoro_elenco_corsi() {
                    FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente,
                    LuogoLavoro = CurrentItem
                };
            }
            catch (Exception ex) {
                HandleError(this, "Errore associazione nuovo corso", ex);
            }
        }

        private void SaveCorso() {
            try {
                if (_currentCorsoAssociato.IsValid()) {
                    // A new link goes through AggiungiCorso and into the list; a stored one is
                    // marked Modified, so SaveChanges writes it whole.
                    if (this.CurrentCorsoAssociato.id == 0) {
                        LuoghiLavoroRepository.AggiungiCorso(db, _currentCorsoAssociato);
                        // If saving throws, the new link stays in the context and selected, so it
                        // can be corrected and saved again; the guard keeps it listed once.
                        if (!this.LstCorsiAssociati.Contains(_currentCorsoAssociato)) this.LstCorsiAssociati.Add(_currentCorsoAssociato);
                    }
                    else {
                        db.Entry(_currentCorsoAssociato).State = EntityState.Modified;
                    }

                    db.SaveChanges();
                    this.CurrentCorsoAssociato = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex) {
                HandleError(this, "Errore salvataggio corso associato", ex);
            }
        }
        private void DeleteCorso() {
            try {
                if (AskQuestion("Eliminare l'associazione con il corso selezionato?") == MessageBoxResult.Yes) {
                    // The link leaves the list only after SaveChanges succeeds; on error UndoCorso
                    // reverts it and clears the selection.
                    LuoghiLavoroRepository.RimuoviCorso(db, _currentCorsoAssociato);
                    db.SaveChanges();
                    this.LstCorsiAssociati.Remove(_currentCorsoAssociato);
                    this.CurrentCorsoAssociato = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex) {
                HandleError(this, "Errore eliminazione corso associato", ex);
                UndoCorso();
            }
        }
        private void UndoCorso() {
            try {
                // With the selection null, the course fields and every course command except
                // NewCorsoCommand are disabled.
                db.Undo(_currentCorsoAssociato);
                this.CurrentCorsoAssociato = null;
            }
            catch (Exception ex) {
                HandleError(this, "Errore annullamento modifiche corso associato", ex);
            }
        }

        private RelayCommand _newCorsoCommand, _saveCorsoCommand, _deleteCorsoCommand, _undoCorsoCommand;
        public ICommand NewCorsoCommand {
            get {
                if (_newCorsoCommand == null) {
                    _newCorsoCommand = new RelayCommand(param => this.NewCorso(),
                        param => this.CurrentItem != null
                        );
                }
                return _newCorsoCommand;
            }
        }

        public ICommand SaveCorsoCommand {
            get {
                if (_saveCorsoCommand == null) {
                    _saveCorsoCommand = new RelayCommand(param => this.SaveCorso(),
                        param => this.CurrentItem != null && CurrentCorsoAssociato != null);

                }
                return _saveCorsoCommand;
            }
        }

        public ICommand UndoCorsoCommand {
            get {
                if (_undoCorsoCommand == null) {
                    _undoCorsoCommand = new RelayCommand(param => this.UndoCorso(),
                        param => this.CurrentCorsoAssociato != null
                        );
                }
                return _undoCorsoCommand;
            }
        }

        public ICommand DeleteCorsoCommand {
            get {
                if (_deleteCorsoCommand == null) {
                    // Requires id > 0, as for risk links, so an unsaved course link can only be
                    // undone.
                    _deleteCorsoCommand = new RelayCommand(param => this.DeleteCorso(),
                        param => this.CurrentItem != null && CurrentCorsoAssociato != null && CurrentCorsoAssociato.id > 0
                        );
                }
                return _deleteCorsoCommand;
            }
        }


        #endregion ***Corsi associati ***
    }
}
