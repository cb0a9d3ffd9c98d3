/*
 * Keeps an editable list of training courses. Courses are loaded from one database context and
 * filtered to either active or inactive ones. The user can create, save, delete or revert the
 * selected course, and can export courses as a Stimulsoft report or a semicolon-separated CSV
 * file. The same context is handed to the attachment and topic detail view models, so the
 * SaveChanges calls here commit whatever that context tracks. CurrentCorso drives the view:
 * setting it to null returns to the list tab, New opens the detail tab, and the editing commands
 * need both a selected course and write permission.
 */
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Helpers;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using VallaTix.WPF.ViewModel.Anagrafiche.CorsiItems;
using Microsoft.Win32;
using Stimulsoft.Base.Localization;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class CorsiViewModel : WorkspaceViewModel
    {
        #region Private members

        /// <summary>
        /// Filled only by CaricaCorsi, which replaces the whole collection and then raises the
        /// LstCorsi notification; Save and Delete afterwards add or remove single items in place.
        /// </summary>
        private ObservableCollection<corsi> _lstCorsi;
        /// <summary>
        /// Filled on the first read of LstTipiCorso and never reloaded for the life of this view
        /// model.
        /// </summary>
        private IList<tipi_corso> _lstTipiCorso;
        private corsi _currentCorso;
        private bool _isBusy, _elencoSelected, _dettaglioSelected;
        private bool _visualizzaSoloInattivi, _visualizzaSoloAttivi;
        /// <summary>
        /// Each command is created by its property getter on first read and reused afterwards.
        /// </summary>
        private RelayCommand _newCommand, _saveCommand, _deleteCommand,_undoCommand, _searchCommand, _exportCommand, _exportCSVCommand;
        /// <summary>
        /// Taken from the user's permission in the constructor; when true, New, Save, Delete and
        /// Undo cannot execute.
        /// </summary>
        private bool _isReadOnly = false;
        /// <summary>
        /// One context for the whole life of the view model; every query, insert, delete and undo
        /// here goes through it, and the constructor passes it to both detail view models.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        #endregion

        #region Ctor

        public CorsiViewModel()
        {
            BackgroundColor = new SolidColorBrush(App.AnagraficheBackColor);
            DisplayName = "Corsi";
            OpenOnce = true;

            // Going through the setter also sets the inactive filter to false, so the first load
            // shows only active courses.
            VisualizzaSoloAttivi = true;

            // Looks up this screen's permission entry by its feature code; its ReadOnly flag gates
            // the editing commands.
            PermissionHelperClass perm = ModelGlobals.Instance.LstPermessi.Find(x => x.FeatureCode == "AN.CorsiViewModel");
            if (perm != null)
            {
                _isReadOnly = perm.ReadOnly;
            }
            else
            {
                ShowError("Errore caricamento permessi utente");
                CloseCommand.Execute(null);
            }

            // Both detail view models receive the same context and the same read-only flag, so
            // their data is tracked alongside the courses.
            DettaglioAllegati = new AllegatiViewModel(db, this, _isReadOnly);
            DettaglioArgomenti = new ArgomentiViewModel(db, this, _isReadOnly);

            CaricaCorsi();
        }

        #endregion

        #region Private methods

        private void New()
        {
            try
            {
                // The new entity has id 0 and is not yet added to the context; Save recognises the
                // zero id and inserts it.
                CurrentCorso = new corsi();
                DettaglioSelected = true;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuova anagrafica corso", ex);
            }
        }

        /// <summary>
        /// Declared async void so the constructor and SearchCommand can start it without awaiting;
        /// its exceptions are caught inside and reported through HandleError rather than reaching
        /// the caller.
        /// </summary>
        private async void CaricaCorsi()
        {
            try
            {
                IsBusy = true;

                // The query and filter run on the UI thread at background priority, after the busy
                // message has been drawn, since the context is shared with the detail view models.
                // The change notification is raised after the await, once the field holds the new
                // collection.
                await Dispatcher.CurrentDispatcher.InvokeAsync(() =>
                {
                    try
                    {
                        IList<corsi> newList = CorsiRepository.Get(db);
                        // The two flags are kept opposite by their setters, so once either has
                        // been set exactly one of these filters applies; for example, with active
                        // selected, five courses of which two are inactive leave three in the
                        // list.
                        if (_visualizzaSoloAttivi)
                        {
                            newList = newList.Where(x => x.attivo).ToList();
                        }
                        if (VisualizzaSoloInattivi)
                        {
                            newList = newList.Where(x => !x.attivo).ToList();
                        }
                        _lstCorsi = new ObservableCollection<corsi>(newList);
                    }
                    catch (Exception ex)
                    {
                        HandleError(this, "Errore caricamento corsi", ex);
                    }
                }, DispatcherPriority.Background);

                // LstCorsi has no setter, so this notification is what makes the view pick up the
                // replaced collection.
                OnPropertyChanged(this.NameOf(p => p.LstCorsi));
                IsBusy = false;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore caricamento corsi", ex);
            }
        }

        private void Save()
        {
            try
            {
                // When IsValid returns false the method does nothing further.
                if (_currentCorso.IsValid())
                {
                    // An id of 0 marks a course that has not been stored yet; for an existing
                    // course the method relies on SaveChanges alone, with no extra step.
                    if (CurrentCorso.id == 0)
                    {
                        //Inserimento
                        CorsiRepository.Add(db, _currentCorso);
                        // If saving throws, the new course stays in the context and selected, so it
                        // can be corrected and saved again; the guard keeps it listed once.
                        if (!this.LstCorsi.Contains(_currentCorso)) this.LstCorsi.Add(_currentCorso);
                    }
                    // Commits every pending change in the shared context, including edits made
                    // through the detail view models on it; the selection is kept, so editing can
                    // go on after saving.
                    db.SaveChanges();
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio anagrafica corso", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Nothing is deleted unless the user answers Yes.
                if (AskQuestion("Eliminare l'anagrafica del corso selezionato?") == MessageBoxResult.Yes)
                {
                    CorsiRepository.Delete(db, _currentCorso);
                    db.SaveChanges();

                    // Removed from the list only after SaveChanges succeeds, so a failed delete
                    // leaves the course visible, and the catch reverts its pending change.
                    LstCorsi.Remove(_currentCorso);
                    // Through the CurrentCorso setter this also switches back to the list tab.
                    CurrentCorso = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione anagrafica corso", ex);
                // Undo also clears CurrentCorso, so after a failed delete the view returns to the
                // list.
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // The course is handed to db.Undo before the selection is dropped, because
                // afterwards _currentCorso is null.
                db.Undo(_currentCorso);
                CurrentCorso = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche anagrafica corso", ex);
            }
        }

        /// <summary>
        /// Loads a report template and a localization file from the application folder; LstCorsi is
        /// not passed to the report, so the report receives none of the list's filtered items.
        /// </summary>
        private void Export()
        {
            try
            {
                String path = AppDomain.CurrentDomain.BaseDirectory;
                StiReport rep = new StiReport();
                rep.Load(path + "Resources\\Report\\Corsi.mrt");
                StiLocalization.Load(path + "Resources\\Report\\it.xml");

                // Connections stored in the template are dropped and replaced by one named
                // Connessione, built from the application's connection string.
                rep.Dictionary.Databases.Clear();
                rep.Dictionary.Databases.Add(new StiSqlDatabase("Connessione", ModelGlobals.Instance.SqlBuilder.ToString()));
                rep.RegData("Connessione", ModelGlobals.Instance.SqlBuilder.ToString());
                rep.Compile();
                // The report value dataCreazione receives today's date as a short date string in
                // the current culture.
                rep["dataCreazione"] = DateTime.Now.ToShortDateString();

                rep.ShowWithWpf();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore esportazione elenco corsi", ex);
            }
        }

        /// <summary>
        /// Writes LstCorsi as it stands, with the current active or inactive filter applied, one
        /// line per course, or per course and topic pair.
        /// </summary>
        private void ExportCSV()
        {
            try
            {
                var dialog = new SaveFileDialog();
                dialog.Filter = "File CSV (*.csv)|*.csv";
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // Nothing is written unless the user confirms a file name.
                if (dialog.ShowDialog() == true)
                {
                    StreamWriter file = new StreamWriter(dialog.FileName);
                    // The header has ten columns, and both line formats below also produce ten
                    // fields.
                    file.WriteLine("Nome corso;Tipo corso;Descrizione corso;Periodicità corso; Nome argomento; Periodicità argomento;Costi Indiretti; Costo Interno; Costo Unitario; Costo Totale");
                    foreach (corsi item in this.LstCorsi)
                    {
                        // A course without topics gives one line whose two topic columns stay
                        // empty through the ";;;" gap; a period of 1, 6 and 0 is written as "1
                        // anni 6 mesi 0 giorni".
                        if (item.Argomenti.Count == 0) //il corso non ha argomenti collegati
                        {
                            file.WriteLine(String.Format(
                                "{0};{1};{2};{3} anni {4} mesi {5} giorni;;;{6};{7};{8};{9}",
                                item.nome,
                                item.TipoCorso.descrizione,
                                item.descrizione,
                                item.periodicitaAnni,
                                item.PeriodicitaMesi,
                                item.PeriodicitaGiorni,
                                item.costi_indiretti,
                                item.costo_interno,
                                item.costo_unitario,
                                item.costo_tot
                                ));
                        }
                        else
                        {
                            // A course with three topics gives three lines, each repeating the
                            // course's name, type, description, period and costs beside one
                            // topic's name and period.
                            foreach (argomenti_corsi argomento in item.Argomenti)
                            {
                                file.WriteLine(String.Format(
                                "{0};{1};{2};{3} anni {4} mesi {5} giorni;{6};{7} anni {8} mesi {9} giorni;{10};{11};{12};{13}",
                                item.nome,
                                item.TipoCorso.descrizione,
                                item.descrizione,
                                item.periodicitaAnni,
                                item.PeriodicitaMesi,
                                item.PeriodicitaGiorni,
                                argomento.nome,
                                argomento.periodicitaAnni,
                                argomento.PeriodicitaMesi,
                                argomento.PeriodicitaGiorni,
                                item.costi_indiretti,
                                item.costo_interno,
                                item.costo_unitario,
                                item.costo_tot
                                ));
                            }
                        }
                    }
                    // Closing the writer flushes the buffered lines to the file.
                    file.Close();
                }

                ShowInfo("Esportazione completata correttamente");
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore esportazione corsi in CSV", ex);
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Both are created in the constructor with this view model as their owner and the shared
        /// context.
        /// </summary>
        public AllegatiViewModel DettaglioAllegati { get; set; }
        public ArgomentiViewModel DettaglioArgomenti { get; set; }

        public ObservableCollection<corsi> LstCorsi
        {
            get { return _lstCorsi; }
        }

        public IList<tipi_corso> LstTipiCorso
        {
            get
            {
                // Only active course types are kept.
                if (_lstTipiCorso == null)
                {
                    _lstTipiCorso = TipiCorsoRepository.Get(db).Where(x => x.attivo).ToList();
                }
                return _lstTipiCorso;
            }
        }

        /// <summary>
        /// Setting either filter writes its negation into the other and notifies both; neither
        /// setter reloads the list, so a new filter takes effect on the next CaricaCorsi, for
        /// example through SearchCommand.
        /// </summary>
        public bool VisualizzaSoloAttivi
        {
            get { return _visualizzaSoloAttivi; }
            set
            {
                _visualizzaSoloAttivi = value;
                _visualizzaSoloInattivi = !value;
                OnPropertyChanged(this.NameOf(p => p.VisualizzaSoloAttivi));
                OnPropertyChanged(this.NameOf(p => p.VisualizzaSoloInattivi));
            }
        }

        public bool VisualizzaSoloInattivi
        {
            get { return _visualizzaSoloInattivi; }
            set
            {
                _visualizzaSoloInattivi = value;
                _visualizzaSoloAttivi = !value;
                OnPropertyChanged(this.NameOf(p => p.VisualizzaSoloAttivi));
                OnPropertyChanged(this.NameOf(p => p.VisualizzaSoloInattivi));
            }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged(this.NameOf(p => p.IsBusy));
            }
        }

        public bool ElencoSelected
        {
            get { return _elencoSelected; }
            set
            {
                _elencoSelected = value;
                OnPropertyChanged(this.NameOf(p => p.ElencoSelected));
            }
        }

        public bool DettaglioSelected
        {
            get { return _dettaglioSelected; }
            set
            {
                _dettaglioSelected = value;
                OnPropertyChanged(this.NameOf(p => p.DettaglioSelected));
            }
        }

        /// <summary>
        /// Changing the selection also notifies FieldsEnabled, which is derived from it.
        /// </summary>
        public corsi CurrentCorso
        {
            get { return _currentCorso; }
            set
            {
                _currentCorso = value;

                //Notifico le conseguenze in view
                OnPropertyChanged(this.NameOf(p => p.CurrentCorso));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));

                //Forzo la selezione dell'elenco se il corso selezionato è null
                if (_currentCorso == null)
                {
                    ElencoSelected = true;
                }
            }
        }

        /// <summary>
        /// Detail fields are enabled only while a course is selected; the read-only permission
        /// plays no part here.
        /// </summary>
        public bool FieldsEnabled
        {
            get { return _currentCorso != null; }
        }

        #endregion

        #region Commands

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    // New only needs write permission, not a selected course.
                    _newCommand = new RelayCommand(
                        param => New(),
                        param => !_isReadOnly);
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
                    // Save, Delete and Undo all need a selected course and write permission.
                    _saveCommand = new RelayCommand(
                        param => Save(),
                        param => _currentCorso != null && !_isReadOnly);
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
                    _deleteCommand = new RelayCommand(
                        param => Delete(),
                        param => _currentCorso != null && !_isReadOnly);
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
                    _undoCommand = new RelayCommand(
                        param => Undo(),
                        param => _currentCorso != null && !_isReadOnly);
                }
                return _undoCommand;
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    // Has no CanExecute condition; each run reloads the list with the current
                    // filter and replaces the collection.
                    _searchCommand = new RelayCommand(param => CaricaCorsi());
                }
                return _searchCommand;
            }
        }

        public ICommand ExportCommand
        {
            get
            {
                if (_exportCommand == null)
                {
                    // Always enabled, even for a read-only user.
                    _exportCommand = new RelayCommand(
                        param => Export(),
                        param => true);
                }
                return _exportCommand;
            }
        }

        public ICommand ExportCSVCommand
        {
            get
            {
                if (_exportCSVCommand == null)
                {
                    // Has no CanExecute condition; an empty list yields a file that holds only the
                    // header line.
                    _exportCSVCommand = new RelayCommand(param => ExportCSV());
                }
                return _exportCSVCommand;
            }
        }

        #endregion
    }
}
