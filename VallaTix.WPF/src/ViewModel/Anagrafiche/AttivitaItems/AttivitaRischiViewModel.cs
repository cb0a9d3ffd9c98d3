/*
 * Manages the risks linked to the parent's current activity, limited to the risk assessment
 * document currently selected in ModelGlobals. Two signals drop the cached LstRischiAssociati so
 * that the next read rebuilds it from the activity's LstRischi: a change of the parent's
 * CurrentAttivita and a document change delivered through DocumentoRischioChanged. New links
 * receive the current activity and the current document id. Save, Delete and Undo act on
 * CurrentItem against the context given to the constructor, and clear it when they finish. A modal
 * popup sets the risk degree on CurrentItem. CleanupBeforeClose ends the document subscription
 * taken in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using VallaTix.DAL.Interfaces;
using VallaTix.DAL;

namespace VallaTix.WPF.ViewModel.Anagrafiche.AttivitaItems
{
    public class AttivitaRischiViewModel : WorkspaceViewModel, INeedDocumentoRischioChangedNotifications
    {

        #region Fields

        private TELLEZAModel _db;
        private AttivitaViewModel _parent;

        private attivita_elenco_rischi _currentItem;
        private bool _isSelected;

        private IList<rischi> _lstItems;

        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;

        private RelayCommand _selezionaGradoRischioCommand;

        private ObservableCollection<attivita_elenco_rischi> _lstRischiAssociati;

        #endregion

        #region Constructor

        public AttivitaRischiViewModel(TELLEZAModel db, AttivitaViewModel parent)
        {
            _db = db;
            _parent = parent;

            // Together with the ModelGlobals subscription below, this keeps LstRischiAssociati
            // matched to both the selected activity and the selected document.
            _parent.PropertyChanged += _parent_PropertyChanged;

            // Registers with the ModelGlobals singleton. This must be paired with the UnSubscribe
            // call in CleanupBeforeClose.
            ModelGlobals.Instance.SubscribeDocumentoRischioChangedNotification(this);
        }

        #endregion

        #region EventHandlers

        private void _parent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Parent.NameOf(p => p.CurrentAttivita))
            {
                // Unlike the chemical-products view model, this handler goes through
                // RefreshRischiAssociati, which DocumentoRischioChanged also uses.
                this.RefreshRischiAssociati();
            }
        }

        #endregion

        #region Private Methods

        private void New()
        {
            try
            {
                // inizializzazioni associazione di default

                CurrentItem = new attivita_elenco_rischi()
                {
                    DettaglioAttivita = _parent.CurrentAttivita,
                    FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente
                };
                
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore associazione nuovo rischio all'attività", ex);
            }
        }

        private void Save()
        {
            try
            {
                // An invalid item is neither saved nor reported here; it stays selected so it can
                // be corrected.
                if (_currentItem.IsValid())
                {
                    // A new risk is added to LstRischiAssociati by hand, as the list is filtered
                    // once and not rebuilt after a save.
                    if (CurrentItem.id == 0) // inserimento nuovo
                    {
                        DAL.Repository.Anagrafiche.AttivitaRepository.AggiungiRischio(_db, _currentItem);
                        // If saving throws, the new item stays in the context and selected, so it
                        // can be corrected and saved again; the guard keeps it listed once.
                        if (!LstRischiAssociati.Contains(_currentItem)) LstRischiAssociati.Add(_currentItem);
                    }
                    // Commits every pending change in the shared context. For an existing risk
                    // link (id not 0), this is the only step that persists edits such as a degree
                    // chosen in the popup.
                    _db.SaveChanges();
                    CurrentItem = null;
                    ShowInfo("Dati salvati correttamente");
                }

            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio rischio attività", ex);
            }
        }

        private void Delete()
        {
            try
            {
                if (AskQuestion("Rimuovere il rischio selezionata dall'attività?") == System.Windows.MessageBoxResult.Yes)
                {
                    // The list entry is removed only after SaveChanges succeeds. If either step
                    // throws, the catch calls Undo to revert the pending removal and clear the
                    // selection.
                    DAL.Repository.Anagrafiche.AttivitaRepository.RimuoviRischio(_db, _currentItem);
                    _db.SaveChanges();
                    LstRischiAssociati.Remove(_currentItem);
                    CurrentItem = null;
                }

            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione rischio attività", ex);
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // Used both by the Undo command and after a failed delete.
                _db.Undo(_currentItem);
                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche rischio attività", ex);
            }
        }

        /// <summary>
        /// Mostra la popup per la seleizone del grado di rischio
        /// </summary>
        private void SelezionaGradoRischio()
        {
            try
            {
                // The popup receives the same context as this view model. A new popup view model
                // and handler pair is created on each call, so handlers do not pile up on a shared
                // instance.
                VallaTix.WPF.ViewModel.Popup.SelezioneGradoRischioViewModel popupVM = new VallaTix.WPF.ViewModel.Popup.SelezioneGradoRischioViewModel(_db);
                popupVM.GradoRischioSelezionato += popupVM_GradoRischioSelezionato;
                VallaTix.WPF.View.Popup.SelezioneGradoRischioView wnd = new VallaTix.WPF.View.Popup.SelezioneGradoRischioView() { DataContext = popupVM };
                // ShowDialog blocks until the window closes. The chosen degree arrives through
                // GradoRischioSelezionato while the dialog is still open.
                wnd.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore selezione grado di rischio", ex);
            }
        }

        private void popupVM_GradoRischioSelezionato(object sender, EventArgs e)
        {
            try
            {
                VallaTix.WPF.ViewModel.Popup.SelezioneGradoRischioViewModel popupVM = sender as VallaTix.WPF.ViewModel.Popup.SelezioneGradoRischioViewModel;
                // CurrentItem is not null here: the command opening the popup can only execute
                // with a selected item, and the modal dialog blocks other changes. The assignment
                // only changes the in-memory link; the next Save commits it.
                this.CurrentItem.DettaglioGradoRischio = popupVM.GradoRischio;
                // The popup is closed only after the value has been copied. Closing the window
                // without choosing leaves the degree unchanged.
                popupVM.Chiudi();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore selezione grado di rischio", ex);
            }
        }

        #endregion

        #region Properties

        public AttivitaViewModel Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Restituisce la lista degli items da visualizzare.
        /// </summary>
        public IList<rischi> LstItems
        {
            get
            {
                if (_lstItems == null)
                    _lstItems = DAL.Repository.Anagrafiche.RischiRepository.Get(_db, true).ToList();
                return _lstItems;
            }
        }

        /// <summary>
        /// True se l'elemento è selezionato
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                this.OnPropertyChanged(this.NameOf(p => p.IsSelected));
            }
        }

        /// <summary>
        /// Rischio per attività correntemente selezionato.
        /// </summary>
        public attivita_elenco_rischi CurrentItem
        {
            get { return _currentItem; }
            set
            {
                _currentItem = value;
                this.OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                // FieldsEnabled depends on _currentItem, so it is notified together with
                // CurrentItem to keep the editing fields enabled or disabled correctly.
                this.OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        /// <summary>
        /// True se la relazione con il rischio corrente può essere editata
        /// </summary>
        public bool FieldsEnabled
        {
            get { return _currentItem != null; }
        }

        #endregion

        #region Commands

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                    _newCommand = new RelayCommand(param => this.New());
                return _newCommand;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                    _saveCommand = new RelayCommand(param => this.Save(),
                        param => this._currentItem != null);
                return _saveCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                    _deleteCommand = new RelayCommand(param => this.Delete(),
                        param => this._currentItem != null);
                return _deleteCommand;
            }
        }

        public ICommand UndoCommand
        {
            get
            {
                if (_undoCommand == null)
                    _undoCommand = new RelayCommand(param => this.Undo(),
                        param => this._currentItem != null);
                return _undoCommand;
            }
        }

        public ICommand SelezionaGradoRischioCommand
        {
            get
            {
                if (_selezionaGradoRischioCommand == null)
                    _selezionaGradoRischioCommand = new RelayCommand(param => this.SelezionaGradoRischio(),
                        param => this.CurrentItem != null);
                return _selezionaGradoRischioCommand;
            }
        }

        public ObservableCollection<attivita_elenco_rischi> LstRischiAssociati
        {
            get
            {
                // Built from the activity's LstRischi, keeping only the links whose document id
                // equals the one current at build time. Example: with document 7 current, links
                // for documents 5 and 7 yield only the document 7 links. It returns null while the
                // parent has no current activity.
                if (_lstRischiAssociati == null && this.Parent.CurrentAttivita != null)
                    _lstRischiAssociati = new ObservableCollection<attivita_elenco_rischi>(this.Parent.CurrentAttivita.LstRischi.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente));
                return _lstRischiAssociati;
            }
        }

        private void RefreshRischiAssociati()
        {
            // Setting the cache to null and notifying makes bound views read the property again,
            // which rebuilds the filtered list from the current activity and document.
            _lstRischiAssociati = null;
            OnPropertyChanged(this.NameOf(p => p.LstRischiAssociati));
        }


        #endregion

        #region DocRischioChanged

        /// <summary>
        /// Called by ModelGlobals when the current assessment document changes, so the list is
        /// filtered again by the new document id.
        /// </summary>
        public void DocumentoRischioChanged()
        {
            this.RefreshRischiAssociati();
        }

        #endregion

        #region Base Overrides

        public override void CleanupBeforeClose()
        {
            // Unsubscribes before the base cleanup so that document changes no longer reach this
            // closing view model.
            ModelGlobals.Instance.UnSubscribeDocumentoRischioChangedNotification(this);
            base.CleanupBeforeClose();
        }

        #endregion

    }
}
