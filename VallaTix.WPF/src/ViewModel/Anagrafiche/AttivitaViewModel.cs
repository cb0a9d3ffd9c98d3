/*
 * View model for the activity workspace. It loads the activity list and lets the user create,
 * save, delete or revert the selected activity. Construction creates one database context and
 * hands it to nine detail view models, so they all work on the same tracked entities. It then
 * starts the asynchronous load and subscribes to risk-document changes, and CleanupBeforeClose
 * removes that subscription. Save, Delete and Undo all act on CurrentAttivita through that shared
 * context. Each clears the selection when it finishes, which sends the screen back to the list.
 */
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Interfaces;
using VallaTix.DAL.Repository.Anagrafiche;
using VallaTix.WPF.ViewModel.Anagrafiche.AttivitaItems;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class AttivitaViewModel : WorkspaceViewModel, INeedDocumentoRischioChangedNotifications
    {
        #region Fields

        /// <summary>
        /// Created once per workspace and never replaced. Every detail view model receives this
        /// same instance.
        /// </summary>
        private DAL.Model.TELLEZAModel db =
            DAL.ModelGlobals.Instance.GetNewDBModel();

        private System.Collections.ObjectModel.ObservableCollection<DAL.Model.attivita>
            _lstAttivita;
        private DAL.Model.attivita _currentAttivita;
        private Boolean _isBusy;
        private Boolean _elencoSelected;
        private Boolean _dettaglioSelected;

        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        /// <summary>
        /// Read only inside CaricaAttivita. Changing it has no effect on the list until the next
        /// load.
        /// </summary>
        private Boolean _visualizzaSoloAttivi;
        #endregion

        #region Constructors

        public AttivitaViewModel()
        {
            this.BackgroundColor = new SolidColorBrush(App.AnagraficheBackColor);
            this.DisplayName = "Attività";
            this.OpenOnce = true;
            // Set before the first load so that the initial list already shows only active
            // activities.
            this.VisualizzaSoloAttivi = true;

            this.DettaglioCompetenze =
                new AttivitaCompetenzeViewModel(db, this);
            this.DettaglioCorsi =
                new AttivitaCorsiViewModel(db, this);
            this.DettaglioArgomenti =
                new AttivitaArgomentiViewModel(db, this);
            this.DettaglioRischi =
                new AttivitaRischiViewModel(db, this);
            this.DettaglioAttrezzature =
                new AttivitaAttrezzatureViewModel(db, this);
            this.DettaglioMezzi =
                new AttivitaMezziViewModel(db, this);
            this.DettaglioLuoghi =
                new AttivitaLuoghiLavoroViewModel(db, this);
            this.DettaglioProcedure =
                new AttivitaProcedureViewModel(db, this);
            this.DettaglioProdottiChimici =
                new AttivitaProdottiChimiciViewModel(db, this);

            //inizializzo lo stato dell'interfaccia
            CaricaAttivita();

            // This subscription must be paired with the unsubscribe in CleanupBeforeClose.
            DAL.ModelGlobals.Instance
                .SubscribeDocumentoRischioChangedNotification(this);
        }

        #endregion

        #region Sub VMs

        public AttivitaCompetenzeViewModel DettaglioCompetenze
        { get; set; }
        public AttivitaCorsiViewModel DettaglioCorsi
        { get; set; }
        public AttivitaArgomentiViewModel DettaglioArgomenti
        { get; set; }
        public AttivitaRischiViewModel DettaglioRischi
        { get; set; }
        public AttivitaAttrezzatureViewModel DettaglioAttrezzature
        { get; set; }
        public AttivitaMezziViewModel DettaglioMezzi
        { get; set; }
        public AttivitaLuoghiLavoroViewModel DettaglioLuoghi
        { get; set; }
        public AttivitaProcedureViewModel DettaglioProcedure
        { get; set; }
        public AttivitaProdottiChimiciViewModel DettaglioProdottiChimici
        { get; set; }

        #endregion

        #region Nuove proprietà

        public System.Collections.ObjectModel.ObservableCollection<DAL.Model.attivita>
            LstAttivita { get { return _lstAttivita; } }

        /// <summary>
        /// Called when the current risk document changes. It reloads the list for the new document
        /// and drops the selection, which also switches back to the list tab through the
        /// CurrentAttivita setter.
        /// </summary>
        public void DocumentoRischioChanged()
        {
            this.CaricaAttivita();
            this.CurrentAttivita = null;
        }

        public override void CleanupBeforeClose()
        {
            // Removing the subscription stops the global registry from notifying this workspace
            // after it has closed.
            DAL.ModelGlobals.Instance
                .UnSubscribeDocumentoRischioChangedNotification(this);

            // The risk tab subscribes on its own and is never in the shell's tabs: it is closed here.
            this.DettaglioRischi.Dispose();
            base.CleanupBeforeClose();
        }

        /// <summary>
        /// The setter only raises the notification. It does not reload the list, so toggling the
        /// filter shows a change only after the next load, for example after a document change.
        /// </summary>
        public Boolean VisualizzaSoloAttivi
        {
            get { return _visualizzaSoloAttivi; }
            set
            {
                _visualizzaSoloAttivi = value;
                this.OnPropertyChanged(this.NameOf(p => p.VisualizzaSoloAttivi));
            }
        }

        public Boolean IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                this.OnPropertyChanged(this.NameOf(p => p.IsBusy));
            }
        }

        public Boolean ElencoSelected
        {
            get { return _elencoSelected; }
            set
            {
                _elencoSelected = value;
                this.OnPropertyChanged(this.NameOf(p => p.ElencoSelected));
            }
        }

        public Boolean DettaglioSelected
        {
            get { return _dettaglioSelected; }
            set
            {
                _dettaglioSelected = value;
                this.OnPropertyChanged(this.NameOf(p => p.DettaglioSelected));
            }
        }

        /// <summary>
        /// Setting null also refreshes FieldsEnabled and forces the list tab. Setting an activity
        /// does not open the detail tab; New does that itself.
        /// </summary>
        public DAL.Model.attivita CurrentAttivita
        {
            get
            { return _currentAttivita; }
            set
            {
                _currentAttivita = value;
                this.OnPropertyChanged(this.NameOf(p => p.CurrentAttivita));
                this.OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
                if (_currentAttivita == null)
                {
                    this.ElencoSelected = true;
                }
            }
        }

        public Boolean FieldsEnabled
        {
            get
            {
                return _currentAttivita != null;
            }
        }

        #endregion

        #region Commands

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    _newCommand = new RelayCommand(param => this.New());
                }
                return _newCommand;
            }
        }
        /// <summary>
        /// Save, Delete and Undo are enabled only while an activity is selected, because each of
        /// them dereferences _currentAttivita.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = new RelayCommand(param => this.Save(),
                        param => _currentAttivita != null);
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
                    _deleteCommand = new RelayCommand(param => this.Delete(),
                        param => _currentAttivita != null);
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
                    _undoCommand = new RelayCommand(param => this.Undo(),
                        param => _currentAttivita != null);
                }
                return _undoCommand;
            }
        }

        private void New()
        {
            try
            {
                this.CurrentAttivita = new DAL.Model.attivita();
                this.DettaglioSelected = true;
            }
            catch (Exception e)
            {
                this.HandleError(this, "Errore creazione nuova anagrafica attività", e);
            }
        }

        /// <summary>
        /// The sequence is: set the busy flag, query on the dispatcher, announce the new list,
        /// clear the flag. If the inner query throws, _lstAttivita keeps its previous value, and
        /// the notification and the busy reset still run.
        /// </summary>
        private async void CaricaAttivita()
        {
            try
            {
                this.IsBusy = true;

                // The query and filter run on the UI thread at background priority, after the busy
                // message has been drawn, since the context is shared with the detail view models;
                // the list binding only sees the collection through the notification raised after
                // the await.
                await Dispatcher.CurrentDispatcher.InvokeAsync(() =>
                {
                    try
                    {
                        var attivita = AttivitaRepository
                            .Get(this.db, false);
                        if (this._visualizzaSoloAttivi)
                        {
                            // Filtering happens in memory after the repository call, not in the
                            // query.
                            attivita = attivita
                                .Where(x => x.attivo)
                                .ToList();
                        }
                        // A new collection replaces the old one instead of being edited, so the
                        // binding only sees it through the notification raised after the await.
                        this._lstAttivita =
                            new System.Collections.ObjectModel.ObservableCollection<DAL.Model.attivita>(attivita);
                    }
                    catch (Exception e)
                    {
                        this.HandleError(this, "Errore caricamento attivita", e);
                    }
                }, DispatcherPriority.Background);

                //notifico cambio proprietà
                this.OnPropertyChanged(this.NameOf(p => p.LstAttivita));

                this.IsBusy = false;
            }
            catch (Exception e)
            {
                this.HandleError(this, "Errore caricamento attivita", e);
            }
        }

        private void Save()
        {
            try
            {
                // IsValid shows its own message. When it fails, nothing is saved and the activity
                // stays selected for correction.
                if (_currentAttivita.IsValid())
                {
                    // An id of 0 means the row has not been stored yet. An existing activity is
                    // already tracked by the context, so SaveChanges alone writes its edits.
                    if (CurrentAttivita.id == 0)
                    {
                        //nuova istanza
                        AttivitaRepository
                            .Add(this.db, _currentAttivita);

                        //aggiungo l'istanza ai risultati della ricerca
                        if (!this.LstAttivita.Contains(_currentAttivita)) this.LstAttivita.Add(_currentAttivita);
                    }

                    this.db.SaveChanges();

                    // Clearing the selection after a successful save returns the user to the list.
                    this.CurrentAttivita = null;

                    this.ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception e)
            {
                // A new activity that could not be stored leaves the context, so no later save
                // inserts it; it stays listed and selected, and the next Save adds it again.
                if (_currentAttivita.id == 0) { this.db.Undo(_currentAttivita); }
                this.HandleError(this, "Errore salvataggio anagrafica attività", e);
            }
        }

        private void Delete()
        {
            try
            {
                // Any answer other than Yes leaves both the context and the list unchanged.
                if (this.AskQuestion("Eliminare l'anagrafica dell'attività selezionata?") ==
                    MessageBoxResult.Yes)
                {
                    AttivitaRepository
                        .Delete(this.db, _currentAttivita);

                    // The list entry is removed only after SaveChanges succeeds; if saving throws,
                    // the activity stays listed and the catch reverts the deletion.
                    this.db.SaveChanges();

                    this.LstAttivita.Remove(_currentAttivita);
                    // The activity is cleared only after the list entry has been removed, because
                    // Remove needs the reference.
                    this.CurrentAttivita = null;
                }
            }
            catch (Exception e)
            {
                this.HandleError(this, "Errore eliminazione anagrafica attività", e);
                // After a failed delete, Undo clears the selection. An error thrown by Undo itself
                // is reported separately.
                this.Undo();
            }
        }

        /// <summary>
        /// Passes the current activity to the context's Undo, then clears the selection, so even an
        /// unsaved new activity leaves the form. If Undo throws, the selection is kept.
        /// </summary>
        private void Undo()
        {
            try
            {
                this.db.Undo(this._currentAttivita);

                this.CurrentAttivita = null;
            }
            catch (Exception e)
            {
                this.HandleError(this, "Errore annullamento modifiche anagrafica attività", e);
            }
        }

        #endregion
    }
}
