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
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using EVNODOR.Commons.ExtensionMethods;

namespace VallaTix.WPF.ViewModel.Anagrafiche.MansioniItems
{
    /// <summary>
    /// Editor for the risks linked to the parent's current job role, limited to the current
    /// risk-assessment document. It registers for document-change notifications in the constructor
    /// and must call CleanupBeforeClose to unregister.
    /// </summary>
    public class MansioniRischiViewModel : WorkspaceViewModel, INeedDocumentoRischioChangedNotifications
    {
        #region Fields

        private TELLEZAModel _db;
        private MansioniViewModel _parent;
        private mansioni_elenco_rischi _currentItem;
        private bool _isSelected;
        private IList<rischi> _lstItems;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;

        #endregion


        #region Constructors

        public MansioniRischiViewModel(TELLEZAModel db, MansioniViewModel parent)
        {
            _db = db;

            _parent = parent;
            // The linked list is cached, so it has to be rebuilt whenever the parent switches to
            // another job role.
            _parent.PropertyChanged += _parent_PropertyChanged;

            // This subscription ties this instance to ModelGlobals until CleanupBeforeClose
            // removes it.
            ModelGlobals.Instance.SubscribeDocumentoRischioChangedNotification(this);
        }

        void _parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Parent.NameOf(p => p.CurrentMansione))
            {
                RefreshRischiAssociati();
            }
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Prepara il form per la creazione di un nuovo oggetto
        /// </summary>
        private void New()
        {
            try
            {
                // The new link is stamped with the document current at this moment. If the
                // document changes before saving, the link still belongs to the earlier one.
                CurrentItem = new mansioni_elenco_rischi
                {
                    DettaglioMansione = _parent.CurrentMansione,
                    FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente
                };
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore associazione nuova rischio alla mansione", ex);
            }
        }

        /// <summary>
        /// Salva l'oggetto corrente nel database
        /// </summary>
        private void Save()
        {
            try
            {
                // Nothing is saved when IsValid fails, and the edit stays open with no message.
                if (_currentItem.IsValid())
                {
                    // An id of 0 marks a link not yet in the database. Links that already exist
                    // are only updated by SaveChanges.
                    if (CurrentItem.id == 0)
                    {
                        MansioniRepository.AggiungiRischio(_db, _currentItem);

                        // The cached list is updated by hand so the grid shows the new link without
                        // a reload. It is null when the parent has no current job role, so this
                        // line then throws into HandleError. If saving throws, the new item stays
                        // in the context and selected, so it can be corrected and saved again; the
                        // guard keeps it listed once.
                        if (!LstRischiAssociati.Contains(CurrentItem)) LstRischiAssociati.Add(CurrentItem);
                    }

                    _db.SaveChanges();

                    CurrentItem = null;

                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio rischio mansione", ex);
            }
        }

        /// <summary>
        /// Elimina l'oggetto corrente dal database
        /// </summary>
        private void Delete()
        {
            try
            {
                if (AskQuestion("Rimuovere l'rischio selezionata dalla mansione?") == MessageBoxResult.Yes)
                {
                    MansioniRepository.RimuoviRischio(_db, _currentItem);

                    _db.SaveChanges();

                    LstRischiAssociati.Remove(_currentItem);

                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione rischio mansione", ex);

                Undo();
            }
        }

        /// <summary>
        /// Annulla le modifiche effettuate all'oggetto corrente
        /// </summary>
        private void Undo()
        {
            try
            {
                // CurrentItem is cleared even if nothing was reverted, which closes the editing
                // form in every case.
                _db.Undo(_currentItem);

                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche rischio mansione", ex);
            }
        }

        #endregion


        #region Properties Bound

        /// <summary>
        /// Restituisce il viewmodel superiore
        /// </summary>
        public MansioniViewModel Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Restituisce la lista degli rischi
        /// </summary>
        public IList<rischi> LstItems
        {
            get
            {
                if (_lstItems == null)
                {
                    // Loaded once and kept for the life of this view model, so risks added
                    // elsewhere later do not appear here.
                    _lstItems = RischiRepository.Get(_db, true).ToList();
                }

                return _lstItems;
            }
        }

        /// <summary>
        /// Restituisce o imposta una value che indica se l'rischio è attualmente selezionato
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

        /// <summary>
        /// Restituisce o imposta l'oggetto corrente nel wizard
        /// </summary>
        public mansioni_elenco_rischi CurrentItem
        {
            get { return _currentItem; }
            set
            {
                _currentItem = value;

                OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                // FieldsEnabled depends only on CurrentItem, so it is raised together with it.
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        /// <summary>
        /// Restituisce una value che indica se la form è in stato di editing
        /// </summary>
        public bool FieldsEnabled
        {
            get
            {
                return _currentItem != null;
            }
        }

        /// <summary>
        /// Command per la creazione di un nuovo oggetto
        /// </summary>
        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    _newCommand = new RelayCommand((param) => New());
                }

                return _newCommand;
            }
        }

        /// <summary>
        /// Command per il salvataggio dell'oggetto corrente
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    // Save, Delete and Undo use the null check only to enable or disable the
                    // command. Their methods assume CurrentItem is set.
                    _saveCommand = new RelayCommand((param) => Save(),
                                                    (param) => _currentItem != null);
                }

                return _saveCommand;
            }
        }

        /// <summary>
        /// Command per l'eliminazione dell'oggetto corrente
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new RelayCommand((param) => Delete(),
                                                      (param) => _currentItem != null);
                }

                return _deleteCommand;
            }
        }

        /// <summary>
        /// Command per l'annullamento delle modifiche effettuate nell'oggetto corrente
        /// </summary>
        public ICommand UndoCommand
        {
            get
            {
                if (_undoCommand == null)
                {
                    _undoCommand = new RelayCommand((param) => Undo(),
                                                    (param) => _currentItem != null);
                }

                return _undoCommand;
            }
        }

        #endregion

        #region Rischi

        private ObservableCollection<mansioni_elenco_rischi> _lstRischiAssociati;
        private IList<rischi> _lstRischi;

        public ObservableCollection<mansioni_elenco_rischi> LstRischiAssociati
        {
            get
            {
                // When the parent has no current job role this returns null and nothing is cached,
                // so the next read tries again.
                if (_lstRischiAssociati == null && _parent.CurrentMansione != null)
                {
                    // Only links whose document matches the current one are shown. Links of other
                    // documents stay on the job role but are hidden.
                    _lstRischiAssociati = new ObservableCollection<mansioni_elenco_rischi>(_parent.CurrentMansione.LstRischi.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente));
                }

                return _lstRischiAssociati;
            }
        }

        public IList<rischi> LstRischi
        {
            get
            {
                if (_lstRischi == null)
                {
                    // LstRischi returns the repository result directly, while LstItems copies it
                    // with ToList. Both are cached separately.
                    _lstRischi = RischiRepository.Get(_db, true);
                }

                return _lstRischi;
            }
        }

        /// <summary>
        /// Metodo che permette di aggiornare le informazioni in base al cambiamento del documento di valutazione rischio attivo
        /// </summary>
        private void RefreshRischiAssociati()
        {
            // Clearing the cache and raising the notification makes the next binding read rebuild
            // the list with the new filter.
            _lstRischiAssociati = null;

            OnPropertyChanged(this.NameOf(p => p.LstRischiAssociati));
        }

        /// <summary>
        /// Perndispone alla notifica di cambio documento di valutazione rischi
        /// </summary>
        public void DocumentoRischioChanged()
        {
            RefreshRischiAssociati();
        }

        /// <summary>
        /// Pendispone alla cancellazione del modello prima della chiusura
        /// </summary>
        public override void CleanupBeforeClose()
        {
            ModelGlobals.Instance.UnSubscribeDocumentoRischioChangedNotification(this);

            base.CleanupBeforeClose();
        }

        private RelayCommand _selezionaGradoRischioCommand;

        /// <summary>
        /// Opens the risk-level picker as a modal dialog. The chosen level is applied by the
        /// GradoRischioSelezionato handler.
        /// </summary>
        private void SelezionaGradoRischio()
        {
            try
            {
                var popupVM = new SelezioneGradoRischioViewModel(_db);
                popupVM.GradoRischioSelezionato += popupVM_GradoRischioSelezionato;

                SelezioneGradoRischioView popupView = new SelezioneGradoRischioView
                {
                    DataContext = popupVM
                };

                popupView.ShowDialog();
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

                // The level is written only to the item being edited, and reaches the database on
                // the next Save.
                CurrentItem.GradoRischio = popupVM.GradoRischio;

                // The popup is closed from here after the selection, not by the popup itself.
                popupVM.Chiudi();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore selezione grado di rischio", ex);
            }
        }

        public ICommand SelezionaGradoRischioCommand
        {
            get
            {
                if (_selezionaGradoRischioCommand == null)
                {
                    // A level can be picked only while a link is being edited, because the handler
                    // writes to CurrentItem.
                    _selezionaGradoRischioCommand = new RelayCommand((param) => SelezionaGradoRischio(), (param) => CurrentItem != null);
                }

                return _selezionaGradoRischioCommand;
            }
        }  

        #endregion

    }
}
