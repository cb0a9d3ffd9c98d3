/*
 * Loads dipendenti records from the database into a bindable list filtered by dismissal date, lets
 * the user create, edit, save, delete or revert one selected record, and opens a printable report
 * of them. A single context is created with the view model and handed to the CompetenzeViewModel,
 * MansioniViewModel and IncarichiViewModel details, so all four share tracked entities and pending
 * changes. The constructor reads the user's permission first, because the read-only flag it sets
 * is passed to the details and gates the editing commands. DocumentoRischioChanged notifications
 * refresh two of the details until CleanupBeforeClose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Input;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using EVNODOR.WPFUtils.Common;
using System.Data.Entity;
using EVNODOR.WPFUtils.ViewModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using EVNODOR.Commons.ExtensionMethods;
using VallaTix.WPF.ViewModel.Anagrafiche.DipendentiItems;
using System.Windows.Controls;
using VallaTix.DAL.Interfaces;
using System.Windows.Threading;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class DipendentiViewModel : WorkspaceViewModel, INeedDocumentoRischioChangedNotifications
    {

        /// <summary>
        /// The detail view models receive this same context, so db.SaveChanges here commits every
        /// change it tracks, including edits made through them.
        /// </summary>
        TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        #region Constructors

        public DipendentiViewModel()
        {
            BackgroundColor = new SolidColorBrush(App.AnagraficheBackColor);
            DisplayName = "Dipendenti";
            this.OpenOnce = true;
            // If no entry matches the feature code, the error is shown and CloseCommand runs, but
            // the constructor does not stop: _isReadOnly stays false and the details and the first
            // load are still created.
            var perm=ModelGlobals.Instance.LstPermessi.Find(x => x.FeatureCode == "AN.DipendentiViewModel");

            if (perm != null)
            {
                _isReadOnly = perm.ReadOnly;
            }
            else
            {
                ShowError("Errore caricamento permessi utente");
                CloseCommand.Execute(null);
            }

            // The details are built after the permission check because each takes _isReadOnly
            // once, here, together with the shared context and this view model.
            DettaglioCompetenze = new DipendentiItems.CompetenzeViewModel(db,this,_isReadOnly);
            DettaglioMansioni = new DipendentiItems.MansioniViewModel(db, this,_isReadOnly);

            DettaglioIncarichi= new DipendentiItems.IncarichiViewModel(db, this,_isReadOnly);


            // With these starting values the first load keeps only rows whose data_dimissioni is
            // null.
            VisualizzaCessati = false;
            VisualizzaInOrganico = true;

            // Paired with the unsubscribe in CleanupBeforeClose, so a closed workspace stops
            // getting DocumentoRischioChanged calls.
            ModelGlobals.Instance.SubscribeDocumentoRischioChangedNotification(this);

            // Starts the load without awaiting it, so LstDipendenti is still null when the
            // constructor returns and is filled later through a property change.
            CaricaDipendenti();

        }

        #endregion


        #region Items

        public DipendentiItems.CompetenzeViewModel DettaglioCompetenze { get; set; }

        public DipendentiItems.MansioniViewModel DettaglioMansioni { get; set; }

        public DipendentiItems.IncarichiViewModel DettaglioIncarichi { get; set; }

        #endregion

        #region Collections

        /// <summary>
        /// Replaced as a whole on each CaricaDipendenti run; between loads, Save and Delete add and
        /// remove items in place.
        /// </summary>
        ObservableCollection<dipendenti> _lstDipendenti;
        public ObservableCollection<dipendenti> LstDipendenti
        {
            get
            {
                return _lstDipendenti;
            }
        }

        /// <summary>
        /// The three lookup lists load on first read from the shared context and are never reloaded
        /// while the workspace is open; siti and qualifiche keep only attivo rows, and
        /// LstTitoliStudio takes whatever GetTitoliStudioAttivi returns.
        /// </summary>
        IList<siti> _lstSiti;
        public IList<siti> LstSiti
        {
            get
            {
                if (_lstSiti == null)
                {
                    _lstSiti = SitiRepository.GetSiti(db).Where(x=>x.attivo).ToList();
                }
                return _lstSiti;
            }
        }

        IList<qualifiche> _lstQualifiche;
        public IList<qualifiche> LstQualifiche
        {
            get
            {
                if (_lstQualifiche == null)
                {
                    _lstQualifiche = QualificheRepository.Get(db).Where(x=>x.attivo).ToList();
                }
                return _lstQualifiche;
            }
        }

        IList<titoli_studio> _lstTitoliStudio;
        public IList<titoli_studio> LstTitoliStudio
        {
            get
            {
                if (_lstTitoliStudio == null)
                {
                    _lstTitoliStudio = TitoliStudioRepository.GetTitoliStudioAttivi(db);
                }
                return _lstTitoliStudio;
            }
        }


        #endregion

        #region Properties


        bool _isBusy;
        /// <summary>
        /// Set before and cleared after each load in CaricaDipendenti.
        /// </summary>
        public bool IsBusy
        {

            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                OnPropertyChanged(this.NameOf(p => p.IsBusy));
            }
        }

        bool _elencoSelected;
        bool _dettaglioSelected;

        /// <summary>
        /// These two flags only store and notify; CurrentDipendente sets ElencoSelected when
        /// cleared, and New sets DettaglioSelected.
        /// </summary>
        public bool ElencoSelected { get { return _elencoSelected; }
            set {
                _elencoSelected = value;
                OnPropertyChanged(this.NameOf(p => p.ElencoSelected));
            } }

        public bool DettaglioSelected { get { return _dettaglioSelected; }
            set { _dettaglioSelected = value;
                OnPropertyChanged(this.NameOf(p => p.DettaglioSelected));
            } }



        #region Filtri


        bool _visualizzaInOrganico;
        /// <summary>
        /// Filter setters do not reload; the list changes only when CaricaDipendenti runs again, as
        /// SearchCommand does. With VisualizzaInOrganico/VisualizzaCessati true/false only rows
        /// without data_dimissioni remain, false/true keeps only those with one, true/true keeps
        /// all, and false/false yields an empty list.
        /// </summary>
        public bool VisualizzaInOrganico
        {
            get { return _visualizzaInOrganico; }
            set { _visualizzaInOrganico = value;
                OnPropertyChanged(this.NameOf(p => p.VisualizzaInOrganico));
            }
        }

        bool _visualizzaCessati;
        public bool VisualizzaCessati
        {
            get {
                return _visualizzaCessati;
            }
            set {
                 _visualizzaCessati=value;
                 OnPropertyChanged(this.NameOf(p => p.VisualizzaCessati));
                
               
            }
        }

      

        #endregion



        dipendenti _currentDipendente;
        /// <summary>
        /// Each assignment also notifies FieldsEnabled, which is derived from this field; a null
        /// value, as set after Save, Delete and Undo, turns ElencoSelected on.
        /// </summary>
        public dipendenti CurrentDipendente
        {
            get { return _currentDipendente; }
            set { _currentDipendente = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentDipendente));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
                if (_currentDipendente == null)
                {
                    ElencoSelected = true;
                }
            }
        }
        public bool FieldsEnabled
        {
            get
            {
                return (_currentDipendente != null);
            }
        }

        #endregion


        #region Commands

        RelayCommand _newCommand;
        RelayCommand _saveCommand;
        RelayCommand _deleteCommand;
        RelayCommand _undoCommand;
        RelayCommand _searchCommand;
        RelayCommand _exportCommand;
        
       

        bool _isReadOnly;

        public ICommand NewCommand
        {
            get
            {
                // Each command is created once, on first read. New, Save, Delete and Undo are off
                // in read-only mode, the last three also when nothing is selected; Search and
                // Export have no condition.
                return _newCommand ?? (_newCommand = new RelayCommand(param => New(),param=>  !_isReadOnly));
            }
        }

        

        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand ?? (_saveCommand = new RelayCommand(param => Save(), param => _currentDipendente != null && !_isReadOnly));
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return _deleteCommand ?? (_deleteCommand = new RelayCommand(param => Delete(), param => _currentDipendente != null && !_isReadOnly));
            }
        }

        public ICommand UndoCommand
        {
            get
            {
                return _undoCommand ?? (_undoCommand = new RelayCommand(param => Undo(), param => _currentDipendente != null && !_isReadOnly));
            }
        }


        public ICommand SearchCommand
        {
            get
            {
                return _searchCommand ?? (_searchCommand = new RelayCommand(param => CaricaDipendenti()));
            }
        }

        public ICommand ExportCommand
        {
            get
            {
                return _exportCommand ?? (_exportCommand = new RelayCommand(param => Export()));
            }
        }

       

        #endregion

        #region Methods

        /// <summary>
        /// The new record is only selected here; Save adds it to the context and the list while its
        /// id is still 0.
        /// </summary>
        private void New()
        {
            try
            { 
                CurrentDipendente = new dipendenti();
                DettaglioSelected = true;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuova anagrafica dipendente", ex);
            }
        }


        /// <summary>
        /// Being async void, callers cannot await it and it handles its own errors. If the query
        /// fails, the inner catch reports it, the previous collection stays (null on the first
        /// load) and IsBusy is still cleared.
        /// </summary>
        private async void CaricaDipendenti()
        {
            try
            {
                IsBusy = true;
                // The query runs on the UI thread at background priority, after the busy message
                // has been drawn, since the context is shared with the detail view models and the
                // lazy lists the view reads.
                await Dispatcher.CurrentDispatcher.InvokeAsync(() =>
                {
                    try
                    {
                       
                        // Both filters run in memory on the full result, each pass producing a new
                        // list.
                        var elencoDipendenti = DipendentiRepository.Get(db);

                        if (!VisualizzaCessati)
                        {
                            elencoDipendenti = elencoDipendenti.Where(x => x.data_dimissioni == null).ToList();
                        }
                        if (!VisualizzaInOrganico)
                        {
                            elencoDipendenti = elencoDipendenti.Where(x => x.data_dimissioni != null).ToList();

                        }

                        _lstDipendenti = new ObservableCollection<dipendenti>(elencoDipendenti);
                    }
                    catch (Exception ex)
                    {
                        HandleError(this, "Errore caricamento dipendenti", ex);
                    }
                }, DispatcherPriority.Background);
                // Raised after the await so the view rebinds to the new collection object.
                OnPropertyChanged(this.NameOf(p => p.LstDipendenti));
                IsBusy = false;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore caricamento dipendenti", ex);
            }
        }

        private void Save()
        {
            try
            {
                // When IsValid is false nothing is saved and no message is shown here.
                if (_currentDipendente.IsValid())
                {
                    // Id 0 marks a record never stored; any other id goes straight to SaveChanges,
                    // which writes whatever the context tracks for it.
                    if (CurrentDipendente.id == 0)
                    {
                        DipendentiRepository.Add(db, _currentDipendente);
                        // Added to the visible list before SaveChanges; the guard keeps it listed
                        // once when a failed save is retried.
                        if (!LstDipendenti.Contains(_currentDipendente)) LstDipendenti.Add(_currentDipendente);
                    }

                    // Commits every pending change in the shared context, not only this record.
                    db.SaveChanges();
                    CurrentDipendente = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                // A new employee who could not be stored leaves the context, so no later save
                // inserts them; they stay listed and selected, and the next Save adds them again.
                if (_currentDipendente.id == 0) { db.Undo(_currentDipendente); }
                HandleError(this, "Errore salvataggio anagrafica dipendente", ex);
            }
        }

        private void Delete()
        {
            try
            {
                if (AskQuestion("Eliminare l'anagrafica del dipendente selezionato?") == MessageBoxResult.Yes)
                {
                    // Removed from the list only after the database delete succeeds, so a failed
                    // delete keeps the row visible and Undo reverts it.
                    DipendentiRepository.Delete(db, _currentDipendente);
                    db.SaveChanges();
                    LstDipendenti.Remove(_currentDipendente);
                    CurrentDipendente = null;
                }
            }
            catch (Exception ex)
            {
                // Undo reverts the record in the context and clears the selection after a failed
                // delete.
                HandleError(this, "Errore eliminazione anagrafica dipendente", ex);
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                db.Undo(_currentDipendente);
                
                CurrentDipendente = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche anagrafica dipendente", ex);
            }
        }

        private void Export()
        {
            try
            {
                // The report template and the it.xml localization file are read from
                // Resources\Report under the application's base directory.
                string folderReport = AppDomain.CurrentDomain.BaseDirectory;
                string fileReport = folderReport + @"Resources\Report\Dipendenti.mrt";

                Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
                report.Load(fileReport);

                Stimulsoft.Base.Localization.StiLocalization.Load(folderReport + @"Resources\Report\it.xml");

                
                
                // The template's own data sources are dropped and replaced by a single one named
                // Connessione, built from ModelGlobals.Instance.SqlBuilder, which RegData then
                // registers under the same name.
                report.Dictionary.Databases.Clear();
                
                report.Dictionary.Databases.Add(new Stimulsoft.Report.Dictionary.StiSqlDatabase("Connessione",ModelGlobals.Instance.SqlBuilder.ToString()));
                report.RegData("Connessione", ModelGlobals.Instance.SqlBuilder.ToString());



                report.Compile();

                
                // Set after Compile, on the compiled report, to today's date in the short format
                // of the current culture.
                report["dataCreazione"] = DateTime.Now.ToShortDateString();

                

                report.ShowWithWpf();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore esportazione elenco dipendenti"+ex.ToString(), ex);
            }
        }

        #endregion

        #region INeedDocumentoRischioChangedNotifications Members

        /// <summary>
        /// Refreshes only the mansioni and incarichi details; DettaglioCompetenze is left as it is.
        /// </summary>
        public void DocumentoRischioChanged()
        {
            DettaglioMansioni.RefreshMansioni();
            DettaglioIncarichi.RefreshIncarichi();
            
        }

        #endregion



        #region events

        public override void CleanupBeforeClose()
        {
            ModelGlobals.Instance.UnSubscribeDocumentoRischioChangedNotification(this);
            base.CleanupBeforeClose();
        }

        #endregion
    }
}
