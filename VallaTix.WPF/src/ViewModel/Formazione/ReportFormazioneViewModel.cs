/*
 * Drives a training report screen where the user picks employees, courses and topics in modal
 * popups, sets an optional date range, and then searches or exports. Each popup gets the shared db
 * context and reports back through SelezioneCompletata, whose handler copies the ticked items into
 * one of three filter collections. It then raises change notices for the read-only summary texts
 * built from them. Filtra and Esporta both pass these collections and the two dates to
 * EventiFormazioneRepository.Ricerca, and Esporta also fills a report template with the result.
 * The topic popup lists only topics of courses already in the course filter, so courses must be
 * chosen before topics.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Helpers;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using VallaTix.WPF.View.Popup;
using VallaTix.WPF.ViewModel.Popup;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace VallaTix.WPF.ViewModel.Formazione
{
    public class ReportFormazioneViewModel : WorkspaceViewModel
    {
        #region propertyHelpers
        /// <summary>
        /// One context is created per view model and handed to every popup and to each Ricerca
        /// call, so the entities picked in the popups come from the same context that runs the
        /// search.
        /// </summary>
        TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();
        DateTime? _dataInizio;
        DateTime? _dataFine;
        RelayCommand _searchDipendenteCommand, _searchCorsoCommand, _searchArgomentoCommand, _filtraCommand, _esportaCommand, _resetFiltroCommand;

        /// <summary>
        /// These three collections are the filter state, and they are never replaced, only cleared
        /// and refilled. Because the summary properties read them directly, every change to them
        /// must be followed by OnPropertyChanged on the matching String and DettaglioFiltro
        /// properties.
        /// </summary>
        ObservableCollection<dipendenti> _dipendentiFiltro = new ObservableCollection<dipendenti>();
        ObservableCollection<corsi> _corsiFiltro = new ObservableCollection<corsi>();
        ObservableCollection<argomenti_corsi> _argomentiFiltro = new ObservableCollection<argomenti_corsi>();
        IList<DatiCorsoEffettuato> _lstDatiCorsiEffettuati;
        bool _isBusy = false;
        #endregion propertyHelpers
        #region costruttori
        /// <summary>
        /// The default range runs from January 1 of the current year up to the moment the screen is
        /// created, so a first search without edits covers the year so far.
        /// </summary>
        public ReportFormazioneViewModel()
        {
            DataInizio = new DateTime(DateTime.Now.Year, 1, 1);
            DataFine = DateTime.Now;
            BackgroundColor = new SolidColorBrush(App.FormazioneBackColor);
            DisplayName = "Report formazione";
            OpenOnce = true;
        } 
        #endregion costruttori

        #region privatemethod
        private void SearchDipendente()
        {
            try
            {
                // The dialog is modal, so ShowDialog blocks until the selection handler calls
                // Chiudi or the user closes the window; closing without confirming leaves the
                // current employee filter untouched.
                DipendentiViewModel popupVM = new DipendentiViewModel(db);
                DipendentiView popupView = new DipendentiView();
                popupVM.SelezioneCompletata += popupVM_SelezioneCompletata;
                popupView.DataContext = popupVM;
                popupView.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore ricerca dipendenti", ex);
            }
        }

        /// <summary>
        /// The filter is rebuilt rather than merged: it is cleared and refilled with only the rows
        /// ticked in the popup. Confirming with nothing ticked therefore empties the filter, and
        /// DipendenteString goes back to "FILTRO NON ATTIVO".
        /// </summary>
        private void popupVM_SelezioneCompletata(object sender, EventArgs e)
        {
            try
            {
                DipendentiViewModel popupVM = sender as DipendentiViewModel;
                _dipendentiFiltro.Clear();
                foreach (dipendenti x in popupVM.LstDipendenti.Where(x => x.IsSelected))
                {
                    _dipendentiFiltro.Add(x);
                }
                popupVM.Chiudi();
                // These two properties have no setter and are computed from _dipendentiFiltro, so
                // the view only refreshes them because of these explicit notices.
                OnPropertyChanged(this.NameOf(p => p.DipendenteString));
                OnPropertyChanged(this.NameOf(p => p.DettaglioFiltroDipendente));
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore ricerca dipendenti", ex);
            }
        }

        private void SearchCorso()
        {
            try
            {
                CorsiViewModel popupVM = new CorsiViewModel(db);
                CorsiView popupView = new CorsiView();
                popupVM.SelezioneCompletata += popupCorsiVM_SelezioneCompletata;
                popupView.DataContext = popupVM;
                popupView.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore ricerca corsi", ex);
            }
        }

        /// <summary>
        /// Works the same way as the employee handler: the course filter is replaced by the rows
        /// ticked in the popup, and the popup is then closed.
        /// </summary>
        private void popupCorsiVM_SelezioneCompletata(object sender, EventArgs e)
        {
            try
            {
                CorsiViewModel popupVM = sender as CorsiViewModel;
                _corsiFiltro.Clear();
                foreach (corsi x in popupVM.LstCorsi.Where(x => x.IsSelected))
                {
                    _corsiFiltro.Add(x);
                }
                popupVM.Chiudi();
                OnPropertyChanged(this.NameOf(p => p.CorsoString));
                OnPropertyChanged(this.NameOf(p => p.DettaglioFiltroCorso));
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore ricerca corsi", ex);
            }
        }

        private void SearchArgomento()
        {
            try
            {
                ArgomentiViewModel popupVM = new ArgomentiViewModel(db);
                // The popup's own list is dropped and rebuilt from the topics of the selected
                // courses. With an empty course filter the popup opens with no topics to choose
                // from.
                popupVM.LstArgomenti.Clear();
                foreach (corsi corso in _corsiFiltro)
                {
                    foreach (argomenti_corsi argom in corso.Argomenti)
                    {
                        // Ticks are cleared on the topic entities themselves, so each time the
                        // popup opens it starts unticked, even for topics already in
                        // _argomentiFiltro. Those topics stay in the filter until the user
                        // confirms again.
                        argom.IsSelected = false;
                        popupVM.LstArgomenti.Add(argom);
                    }
                }

                ArgomentiView popupView = new ArgomentiView();
                popupVM.SelezioneCompletata += popupArgomentiVM_SelezioneCompletata;
                popupView.DataContext = popupVM;
                popupView.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore ricerca argomenti", ex);
            }
        }

        /// <summary>
        /// Replaces the topic filter with the ticked rows. Because the popup starts fully unticked,
        /// confirming without ticking anything removes every topic from the filter.
        /// </summary>
        private void popupArgomentiVM_SelezioneCompletata(object sender, EventArgs e)
        {
            try
            {
                ArgomentiViewModel popupVM = sender as ArgomentiViewModel;
                _argomentiFiltro.Clear();
                foreach (argomenti_corsi x in popupVM.LstArgomenti.Where(x => x.IsSelected))
                {
                    _argomentiFiltro.Add(x);
                }
                popupVM.Chiudi();
                OnPropertyChanged(this.NameOf(p => p.ArgomentoString));
                OnPropertyChanged(this.NameOf(p => p.DettaglioFiltroArgomento));
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore ricerca corsi", ex);
            }
        }

        /// <summary>
        /// Leaves both dates null rather than restoring the constructor defaults, so a later export
        /// prints the full-history heading and the search gets no date bounds. The list already
        /// shown is not cleared here.
        /// </summary>
        private void ResetFiltro()
        {
            DataInizio = null;
            DataFine = null;
            _dipendentiFiltro.Clear();
            _corsiFiltro.Clear();
            _argomentiFiltro.Clear();

            // All six summary properties are computed with no setter, so each one needs its own
            // notice after the collections are cleared.
            OnPropertyChanged(this.NameOf(p => p.CorsoString));
            OnPropertyChanged(this.NameOf(p => p.DettaglioFiltroCorso));
            OnPropertyChanged(this.NameOf(p => p.DipendenteString));
            OnPropertyChanged(this.NameOf(p => p.DettaglioFiltroDipendente));
            OnPropertyChanged(this.NameOf(p => p.DettaglioFiltroArgomento));
            OnPropertyChanged(this.NameOf(p => p.ArgomentoString));
        }

        /// <summary>
        /// Queues the query on the UI thread behind the drawing of IsBusy, so the shared context is
        /// never used from two threads. Exceptions inside the queued body are handled there, so
        /// the outer catch only sees failures around the await. IsBusy is reset and the list is
        /// refreshed in every case, even after an error, so the previous result is never cleared
        /// on failure.
        /// </summary>
        private async void Filtra()
        {
            try
            {
                // Set before the await, so a busy indicator bound to IsBusy can render before the
                // queued query runs at Background priority.
                IsBusy = true;
                await Dispatcher.CurrentDispatcher.InvokeAsync(() =>
                    {
                        try
                        {
                            // Writes the backing field, not the property; the list change is
                            // raised once, after the await.
                            _lstDatiCorsiEffettuati = EventiFormazioneRepository.Ricerca(db, _corsiFiltro, _dipendentiFiltro, _argomentiFiltro, _dataInizio, _dataFine);
                        }
                        catch (Exception ex)
                        {
                            // Leaves _lstDatiCorsiEffettuati as it was, so the notice raised after
                            // the await redisplays the previous result.
                            HandleError(this, "Errore ricerca corsi effettuati", ex);
                        }
                    }, DispatcherPriority.Background);
                
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore ricerca corsi effettuati", ex);
            }
            // Reached on both the success and the error path, because the outer catch swallows any
            // exception.
            IsBusy = false;
            OnPropertyChanged(this.NameOf(p => p.LstDatiCorsiEffettuati));
        }

        private void Esporta()
        {
            try
            {
                // The export is refused unless at least one employee is in the filter; course,
                // topic and date filters may be empty.
                if (_dipendentiFiltro.Count == 0)
                {
                    ShowExclamation("Selezionare almeno un dipendente!");
                    return;
                }
                // The list is searched again with the current filters, so the data matches the
                // filter texts printed below. An empty result stops the export.
                LstDatiCorsiEffettuati = EventiFormazioneRepository.Ricerca(db, _corsiFiltro, _dipendentiFiltro, _argomentiFiltro, _dataInizio, _dataFine);
                // Checks the field right after the setter wrote it, so a null or empty result from
                // Ricerca stops the export before any template is loaded.
                if (_lstDatiCorsiEffettuati == null || _lstDatiCorsiEffettuati.Count == 0)
                {
                    ShowExclamation("Non sono presenti corsi da esportare");
                    return;
                }

                // The template and the localization file are found relative to the application's
                // base directory, so both files must be deployed under Resources\Report beside the
                // executable.
                string path = System.AppDomain.CurrentDomain.BaseDirectory;
                string template = path + "\\Resources\\Report\\ReportFormazione.mrt";
                Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
                report.Load(template);
                Stimulsoft.Base.Localization.StiLocalization.Load(path + "\\Resources\\Report\\it.xml");
                // The template is loaded and compiled first, and only then are the named values
                // assigned on the compiled report and the data registered.
                report.Compile();
                report["dataCreazione"] = DateTime.Now.ToShortDateString();
                // The full-history text is used only when both dates are null. If just one is set,
                // the range text is still used and the missing date formats as blank, for example
                // "dal  al" followed by the end date when DataInizio is null.
                if (!DataInizio.HasValue && !DataFine.HasValue)
                    report["filtroDate"] = "Dati storici completi sulla formazione effettuata";
                else
                    report["filtroDate"] = string.Format("Dati storici sulla formazione effettuata dal {0:dd/MM/yyyy} al {1:dd/MM/yyyy}", DataInizio, DataFine);
                // These are the newline-joined names built by the DettaglioFiltro properties, so
                // each selected item prints on its own line, and an empty filter prints an empty
                // string.
                report["filtroDipendenti"] = DettaglioFiltroDipendente;
                report["filtroCorsi"] = DettaglioFiltroCorso;
                report["filtroArgomenti"] = DettaglioFiltroArgomento;
                // Registers the same list the screen shows, just searched with the current filters.
                report.RegBusinessObject("elencoCorsi", LstDatiCorsiEffettuati);
                report.ShowWithWpf();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore esportazione scheda formazione dipendente", ex);
            }
        }
        #endregion privatemethod

        #region properties
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged;
        /// DataInizio, DataFine and LstDatiCorsiEffettuati behave the same way.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged(this.NameOf(p => p.IsBusy));
            }
        }

        public DateTime? DataInizio
        {
            get { return _dataInizio; }
            set
            {
                _dataInizio = value;
                OnPropertyChanged(this.NameOf(p => p.DataInizio));
            }
        }

        public DateTime? DataFine
        {
            get { return _dataFine; }
            set
            {
                _dataFine = value;
                OnPropertyChanged(this.NameOf(p => p.DataFine));
            }
        }

        /// <summary>
        /// Only reports whether the employee filter has any entries. The names themselves come from
        /// DettaglioFiltroDipendente.
        /// </summary>
        public string DipendenteString
        {
            get
            {
                if (_dipendentiFiltro.Count > 0)
                {
                    return "FILTRO ATTIVO";
                }
                else
                {
                    return "FILTRO NON ATTIVO";
                }
            }
        }
        public string DettaglioFiltroDipendente
        {
            get
            {
                // A separator goes in only once output holds non-blank text. Two employees produce
                // "cognome nome", a line break, then "cognome nome". An entry whose names are both
                // null formats as a single space, so the next entry follows it with no line break.
                string output = string.Empty;
                foreach (dipendenti x in _dipendentiFiltro)
                {
                    if (!string.IsNullOrWhiteSpace(output))
                        output += "\r\n";
                    output += string.Format("{0} {1}", x.cognome, x.nome);
                }
                return output;
            }
        }

        public string CorsoString
        {
            get
            {
                if (_corsiFiltro.Count > 0)
                {
                    return "FILTRO ATTIVO";
                }
                else
                {
                    return "FILTRO NON ATTIVO";
                }
            }
        }
        /// <summary>
        /// Builds the same newline-joined text as the employee detail, using each course's nome; it
        /// is shown on screen and sent to the report's filtroCorsi value.
        /// </summary>
        public string DettaglioFiltroCorso
        {
            get
            {
                string output = string.Empty;
                foreach (corsi x in _corsiFiltro)
                {
                    if (!string.IsNullOrWhiteSpace(output))
                        output += "\r\n";
                    output += x.nome;
                }
                return output;
            }
        }

        public string ArgomentoString
        {
            get
            {
                if (_argomentiFiltro.Count > 0)
                {
                    return "FILTRO ATTIVO";
                }
                else
                {
                    return "FILTRO NON ATTIVO";
                }
            }
        }
        /// <summary>
        /// Joins topic names with line breaks in the same way; with no topics selected it returns
        /// an empty string.
        /// </summary>
        public string DettaglioFiltroArgomento
        {
            get
            {
                string output = string.Empty;
                foreach (argomenti_corsi x in _argomentiFiltro)
                {
                    if (!string.IsNullOrWhiteSpace(output))
                        output += "\r\n";
                    output += x.nome;
                }
                return output;
            }
        }

        /// <summary>
        /// Stays null until the first search or export runs; Esporta assigns it through the setter.
        /// </summary>
        public IList<DatiCorsoEffettuato> LstDatiCorsiEffettuati
        {
            get { return _lstDatiCorsiEffettuati; }
            set
            {
                _lstDatiCorsiEffettuati = value;
                OnPropertyChanged(this.NameOf(p => p.LstDatiCorsiEffettuati));
            }
        }

        #endregion

        #region commands
        /// <summary>
        /// Each command is created on first access and the same instance is returned afterwards, so
        /// bindings made at different times all share one RelayCommand.
        /// </summary>
        public ICommand SearchDipendenteCommand
        {
            get
            {
                if (_searchDipendenteCommand == null)
                {
                    _searchDipendenteCommand =
                        new RelayCommand(param => SearchDipendente());
                }
                return _searchDipendenteCommand;
            }
        }
        public ICommand SearchCorsoCommand
        {
            get
            {
                if (_searchCorsoCommand == null)
                {
                    _searchCorsoCommand =
                        new RelayCommand(param => SearchCorso());
                }
                return _searchCorsoCommand;
            }
        }
        public ICommand SearchArgomentoCommand
        {
            get
            {
                if (_searchArgomentoCommand == null)
                {
                    _searchArgomentoCommand =
                        new RelayCommand(param => SearchArgomento());
                }
                return _searchArgomentoCommand;
            }
        }
        /// <summary>
        /// Filtra is async void, so this command returns right after the query is queued, and the
        /// result arrives later through the LstDatiCorsiEffettuati change notice.
        /// </summary>
        public ICommand FiltraCommand
        {
            get
            {
                if (_filtraCommand == null)
                {
                    _filtraCommand =
                        new RelayCommand(param => Filtra());
                }
                return _filtraCommand;
            }
        }
        /// <summary>
        /// Runs synchronously on the calling thread: the repeated search, the template compile and
        /// the report preview all happen inside this call.
        /// </summary>
        public ICommand EsportaCommand
        {
            get
            {
                if (_esportaCommand == null)
                {
                    _esportaCommand =
                        new RelayCommand(param => Esporta());
                }
                return _esportaCommand;
            }
        }
        public ICommand ResetFiltroCommand
        {
            get
            {
                if (_resetFiltroCommand == null)
                {
                    _resetFiltroCommand =
                        new RelayCommand(param => ResetFiltro());
                }
                return _resetFiltroCommand;
            }
        }
        #endregion
    }
}
