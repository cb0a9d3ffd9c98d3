/*
 * Backs a workspace for editing prodotti_chimici records and, for the selected product, its links
 * to risks and to courses that carry the document id IdDocumentoValutazioneRischioCorrente from
 * ModelGlobals. All reads and writes go through one data context owned by the instance, and the
 * grade popup receives the same context. Setting CurrentItem drops both cached link lists so that
 * bindings rebuild them for the new product; the document notification drops the product list as
 * well. Links follow the same cycle as products: New creates an unsaved object, Save adds or marks
 * it and calls SaveChanges, Delete confirms and removes it, and Undo passes it to db.Undo, each
 * ending by clearing its selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using System.Windows;
using VallaTix.DAL.Repository;
using System.Data.Entity;
using System.Windows.Media;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Interfaces;
using System.Collections;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    /// <summary>
    /// The constructor registers this instance with ModelGlobals under this interface, and
    /// DocumentoRischioChanged is the member that reloads its lists.
    /// </summary>
    public class ProdottiChimiciViewModel : WorkspaceViewModel, INeedDocumentoRischioChangedNotifications
    {
        #region fields
        ObservableCollection<prodotti_chimici> _lstItems;
        /// <summary>
        /// The product being edited. Every Save, Delete and Undo acts on it, and assigning it
        /// through CurrentItem refreshes both link lists.
        /// </summary>
        prodotti_chimici _currentItem;

        RelayCommand _newCommand;
        RelayCommand _saveCommand;
        RelayCommand _deleteCommand;
        RelayCommand _undoCommand;
        #region rischi
        /// <summary>
        /// Cache of the selected product's risk links for the current document. It is null while no
        /// product is selected, and after each refresh until the next read.
        /// </summary>
        ObservableCollection<prodotti_chimici_elenco_rischi> _lstRischiAssociati;
        prodotti_chimici_elenco_rischi          _currentRischioAssociato;
        /// <summary>
        /// Choice list of risks, loaded once; neither a product change nor a document change resets
        /// it.
        /// </summary>
        IList<rischi>   _lstRischi;

        RelayCommand _newRischioCommand;
        RelayCommand _saveRischioCommand;
        RelayCommand _deleteRischioCommand;
        RelayCommand _undoRischioCommand;
        RelayCommand _selezionaGradoRischioCommand;
        #endregion
        #region corsi
        ObservableCollection<prodotti_chimici_elenco_corsi> _lstCorsiAssociati;
        prodotti_chimici_elenco_corsi _currentCorsoAssociato;
        /// <summary>
        /// Choice list of active courses, loaded once and never reset by this class.
        /// </summary>
        IList<corsi> _lstCorsi;

        RelayCommand _newCorsoCommand;
        RelayCommand _saveCorsoCommand;
        RelayCommand _deleteCorsoCommand;
        RelayCommand _undoCorsoCommand;
        #endregion

        /// <summary>
        /// Single context for every query and save here. SelezionaGradoRischio passes it to the
        /// popup as well, so the popup works on this same context.
        /// </summary>
        TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();
        #endregion
        #region ctor
        public ProdottiChimiciViewModel()
        {
            DisplayName = "Prodotti chimici";
            OpenOnce = true;
            BackgroundColor = new SolidColorBrush(App.AnagraficheBackColor);
            // Paired with the unsubscribe in CleanupBeforeClose.
            ModelGlobals.Instance.SubscribeDocumentoRischioChangedNotification(this);
        }
        #endregion
        #region methods

        private void New()
        {
            try
            {
                CurrentItem = new prodotti_chimici();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuovo prodotto chimico", ex);
            }
        }

        private void Save()
        {
            try
            {
                // When IsValid fails nothing is written, and the product stays selected for
                // correction.
                if (_currentItem.IsValid())
                {
                    if (CurrentItem.id == 0)
                    {
                        VallaTix.DAL.Repository.Anagrafiche.ProdottiChimiciRepository.Add(db, _currentItem);
                        // The guard keeps a new product listed only once after an earlier failed
                        // Save had already added it here.
                        if (!LstItems.Contains(_currentItem)) LstItems.Add(_currentItem);
                    }
                    else
                    {
                        // Stored products are marked Modified explicitly, so SaveChanges updates
                        // the row whether or not the context has detected changes to it.
                        db.Entry(_currentItem).State = EntityState.Modified;
                    }
                    db.SaveChanges();
                    // Clearing the selection also nulls both link lists through the CurrentItem
                    // setter.
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                // A new product that could not be stored leaves the context, so no later save
                // inserts it; it stays listed and selected, and the next Save adds it again.
                if (_currentItem.id == 0) { db.Undo(_currentItem); }
                HandleError(this, "Errore salvataggio prodotto chimico", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Any answer other than Yes changes nothing.
                if (AskQuestion("Eliminare il prodotto chimico selezionato?") == MessageBoxResult.Yes)
                {
                    VallaTix.DAL.Repository.Anagrafiche.ProdottiChimiciRepository.Delete(db, _currentItem);
                    db.SaveChanges();
                    // The product leaves the list only after SaveChanges succeeds. On failure the
                    // error is shown first, then Undo hands the product to db.Undo and clears the
                    // selection.
                    LstItems.Remove(_currentItem);
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione prodotto chimico", ex);
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                db.Undo(_currentItem);
                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche prodotto chimico", ex);
            }
        }

        #endregion
        #region properties
        public ObservableCollection<prodotti_chimici> LstItems
        {
            get
            {
                if (_lstItems == null)
                {
                    // Loaded on the first read. DocumentoRischioChanged sets the field to null and
                    // raises the change, so the next read queries the repository again with the
                    // same context.
                    _lstItems = new ObservableCollection<prodotti_chimici>(VallaTix.DAL.Repository.Anagrafiche.ProdottiChimiciRepository.Get(db));
                }
                return _lstItems;
            }
        }

        public prodotti_chimici CurrentItem
        {
            get
            {
                return _currentItem;
            }
            set
            {
                _currentItem = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
                // Both link caches are dropped and their change raised, so bindings read them
                // again and they are rebuilt from the new product's collections. When null is
                // assigned they stay null.
                RefreshRischiAssociati();
                RefreshCorsiAssociati();
            }
        }

        public bool FieldsEnabled
        {
            get
            {
                return _currentItem != null;
            }
        }
        #endregion
        #region commands

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    // Unlike the other commands this one has no CanExecute, so a new product can
                    // be started at any time, replacing whatever was selected.
                    _newCommand = new RelayCommand((param) => New());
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
                    // Save, Delete and Undo require a selected product; this view model makes no
                    // permission check.
                    _saveCommand = new RelayCommand((param) => Save(), param => _currentItem != null);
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
                    _deleteCommand = new RelayCommand((param) => Delete(), param => _currentItem != null);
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
                    _undoCommand = new RelayCommand((param) => Undo(), param => _currentItem != null);
                }
                return _undoCommand;
            }
        }
        #region rischi

        public ObservableCollection<prodotti_chimici_elenco_rischi> LstRischiAssociati
        {
            get
            {
                if (_lstRischiAssociati == null && _currentItem != null)
                {
                    // Only links whose FK_DocumentoValutazioneRischio equals the current document
                    // id are shown. For example, if a product has links for documents 3 and 5 and
                    // the current id is 5, the list holds only the document-5 links.
                    _lstRischiAssociati = new ObservableCollection<prodotti_chimici_elenco_rischi>(_currentItem.RischiAssociati.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente));
                }
                return _lstRischiAssociati;
            }
        }

        public prodotti_chimici_elenco_rischi CurrentRischioAssociato
        {
            get
            {
                return _currentRischioAssociato;
            }
            set
            {
                // RischioFieldsEnabled is raised together with the selection because it depends
                // only on this field.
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
                    _lstRischi = VallaTix.DAL.Repository.Anagrafiche.RischiRepository.Get(db,true);
                }
                return _lstRischi;
            }
        }

        private void RefreshRischiAssociati()
        {
            // Nulls the cache and raises the change. The binding then reads LstRischiAssociati,
            // and the getter rebuilds it from _currentItem, or returns null if nothing is
            // selected.
            _lstRischiAssociati = null;
            OnPropertyChanged(this.NameOf(p => p.LstRischiAssociati));
        }
        /// <summary>
        /// On a document notification, both link lists are rebuilt with the new document id on
        /// their next read, and the product list is queried again from the repository.
        /// </summary>
        public void DocumentoRischioChanged()
        {
            RefreshRischiAssociati();
            RefreshCorsiAssociati();
            _lstItems = null;
            OnPropertyChanged(this.NameOf(p => p.LstItems));
        }

        public override void CleanupBeforeClose()
        {
            // Undoes the constructor's subscription before the base cleanup runs.
            ModelGlobals.Instance.UnSubscribeDocumentoRischioChangedNotification(this);
            base.CleanupBeforeClose();
        }

        private void NewRischio()
        {
            try
            {
                // The new link is tied to the selected product and the current document from the
                // start. It reaches the database only through SaveRischio.
                CurrentRischioAssociato = new prodotti_chimici_elenco_rischi() 
                {
                    FK_DocumentoValutazioneRischio =  ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente,
                    ProdottoChimico = CurrentItem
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
                if (_currentRischioAssociato.IsValid())
                {
                    if (_currentRischioAssociato.id == 0)
                    {
                        // The new link is added to the visible list before SaveChanges. If saving
                        // throws, the new link stays in the context and selected, so it can be
                        // corrected and saved again; the guard keeps it listed once.
                        VallaTix.DAL.Repository.Anagrafiche.ProdottiChimiciRepository.AggiungiRischio(db, _currentRischioAssociato);
                        if (!LstRischiAssociati.Contains(_currentRischioAssociato)) LstRischiAssociati.Add(_currentRischioAssociato);
                    }
                    else
                    {
                        // A stored link is marked Modified, so SaveChanges writes its edits,
                        // including a grade set by the popup handler.
                        db.Entry(_currentRischioAssociato).State = EntityState.Modified;
                    }
                    db.SaveChanges();
                    CurrentRischioAssociato = null;
                    // The confirmation appears only after SaveChanges succeeds. A failure goes to
                    // the catch, which leaves the link selected.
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
                    VallaTix.DAL.Repository.Anagrafiche.ProdottiChimiciRepository.RimuoviRischio(db, _currentRischioAssociato);
                    db.SaveChanges();
                    // The link leaves the visible list only once the deletion is saved. If it
                    // throws, UndoRischio hands the link to db.Undo and clears the selection.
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
                // Works for new and stored links alike, which is why UndoRischioCommand needs only
                // a selected link and not a product.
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
                // A new popup view model is created on each call, so the handler is attached once
                // to each popup.
                VallaTix.WPF.ViewModel.Popup.SelezioneGradoRischioViewModel popupVM = new Popup.SelezioneGradoRischioViewModel(db);
                // The handler sets the grade on the selected link, so the command needs both a
                // product and a selected link.
                popupVM.GradoRischioSelezionato += popupVM_GradoRischioSelezionato;
                VallaTix.WPF.View.Popup.SelezioneGradoRischioView view = new View.Popup.SelezioneGradoRischioView() { DataContext = popupVM };
                // ShowDialog blocks until the popup closes, and the grade handler runs while it is
                // open.
                view.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore selezione grado di rischio", ex);
            }
        }

        /// <summary>
        /// The sender is the popup that raised the event, and its GradoRischio is copied onto the
        /// selected link.
        /// </summary>
        void popupVM_GradoRischioSelezionato(object sender, EventArgs e)
        {
            try
            {
                VallaTix.WPF.ViewModel.Popup.SelezioneGradoRischioViewModel popupVM = sender as VallaTix.WPF.ViewModel.Popup.SelezioneGradoRischioViewModel;
                // Nothing here calls SaveChanges, so the chosen grade still needs SaveRischio to
                // be written.
                CurrentRischioAssociato.GradoRischio = popupVM.GradoRischio;
                popupVM.Chiudi();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore selezione grado di rischio", ex);
            }
        }

        public ICommand NewRischioCommand
        {
            get
            {
                if (_newRischioCommand == null)
                {
                    // A new link needs a selected product, since NewRischio sets it as the link's
                    // ProdottoChimico.
                    _newRischioCommand = new RelayCommand((param) => NewRischio(), param => _currentItem != null);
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
                    _saveRischioCommand = new RelayCommand((param) => SaveRischio(), param => _currentItem != null && _currentRischioAssociato != null);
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
                    _undoRischioCommand = new RelayCommand((param) => UndoRischio(), param => _currentRischioAssociato != null);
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
                    // Only stored links (id > 0) can be deleted; an unsaved new link is handled
                    // with UndoRischio instead.
                    _deleteRischioCommand = new RelayCommand((param) => DeleteRischio(), param => _currentItem != null && _currentRischioAssociato != null && _currentRischioAssociato.id > 0);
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
                    _selezionaGradoRischioCommand = new RelayCommand((param) => SelezionaGradoRischio(), param => _currentItem != null && _currentRischioAssociato != null);
                }
                return _selezionaGradoRischioCommand;
            }
        }
        #endregion
        #region corsi

        public ObservableCollection<prodotti_chimici_elenco_corsi> LstCorsiAssociati
        {
            get
            {
                if (_lstCorsiAssociati == null && _currentItem != null)
                {
                    // Same document filter as LstRischiAssociati, applied to the product's course
                    // links.
                    _lstCorsiAssociati= new ObservableCollection<prodotti_chimici_elenco_corsi>(_currentItem.CorsiAssociati.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente));
                }
                return _lstCorsiAssociati;
            }
        }

        public prodotti_chimici_elenco_corsi CurrentCorsoAssociato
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
                    // Only active courses, sorted by name, are offered. The query runs once and
                    // the result is kept as a list.
                    _lstCorsi = CorsiRepository.Get(db).Where(x=>x.attivo).OrderBy(x=>x.nome).ToList();
                }
                return _lstCorsi;
            }
        }

        private void RefreshCorsiAssociati()
        {
            _lstCorsiAssociati = null;
            OnPropertyChanged(this.NameOf(p => p.LstCorsiAssociati));
        }

        private void NewCorso()
        {
            try
            {
                // Like NewRischio, the link carries the product and the current document id from
                // the start, and it is stored only by SaveCorso.
                CurrentCorsoAssociato = new prodotti_chimici_elenco_corsi()
                {
                    FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente,
                    ProdottoChimico = CurrentItem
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
                // An invalid course link is neither written nor deselected.
                if (_currentCorsoAssociato.IsValid())
                {
                    if (_currentCorsoAssociato.id == 0)
                    {
                        // As with risks, the row joins the visible list before SaveChanges. If
                        // saving throws, the new link stays in the context and selected, so it can
                        // be corrected and saved again; the guard keeps it listed once.
                        VallaTix.DAL.Repository.Anagrafiche.ProdottiChimiciRepository.AggiungiCorso(db, _currentCorsoAssociato);
                        if (!LstCorsiAssociati.Contains(_currentCorsoAssociato)) LstCorsiAssociati.Add(_currentCorsoAssociato);
                    }
                    else
                    {
                        // A stored course link is marked Modified, so SaveChanges writes its
                        // edits.
                        db.Entry(_currentCorsoAssociato).State = EntityState.Modified;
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
                    VallaTix.DAL.Repository.Anagrafiche.ProdottiChimiciRepository.RimuoviCorso(db, _currentCorsoAssociato);
                    db.SaveChanges();
                    // As with risks, the visible list changes only after the deletion is saved; on
                    // failure UndoCorso clears the selection.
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
                // Needs no product, matching UndoCorsoCommand, which checks only for a selected
                // link.
                db.Undo(_currentCorsoAssociato);
                CurrentCorsoAssociato = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche corso associato", ex);
            }
        }

        public ICommand NewCorsoCommand
        {
            get
            {
                if (_newCorsoCommand == null)
                {
                    // Course commands mirror the risk ones: new and save need a product, and undo
                    // needs only a selected link.
                    _newCorsoCommand = new RelayCommand((param) => NewCorso(), param => _currentItem != null);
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
                    _saveCorsoCommand = new RelayCommand((param) => SaveCorso(), param => _currentItem != null && _currentCorsoAssociato != null);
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
                    _undoCorsoCommand = new RelayCommand((param) => UndoCorso(), param => _currentCorsoAssociato != null);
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
                    // Deletion is offered only for stored links; a new, unsaved link is handled
                    // through UndoCorso.
                    _deleteCorsoCommand = new RelayCommand((param) => DeleteCorso(), param => _currentItem != null && _currentCorsoAssociato != null && _currentCorsoAssociato.id > 0);
                }
                return _deleteCorsoCommand;
            }
        }
        #endregion
        #endregion
    }
}
