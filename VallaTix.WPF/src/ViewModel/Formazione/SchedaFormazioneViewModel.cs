/*
 * Produces training sheets for employees over a date range. The user picks one employee through
 * the DipendentiView popup, then Filtra loads that employee's completed courses for the grid and
 * Esporta shows them in a Stimulsoft report. EsportazioneMultipla asks for a folder and a set of
 * employees, then writes one PDF per employee. Every search goes through
 * EventiFormazioneRepository.Ricerca on one context created with the view model, and the longer
 * work is queued on the UI dispatcher so that context is used from a single thread. DataInizio and
 * DataFine feed both the searches and the report heading.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Helpers;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using VallaTix.WPF.View.Popup;
using VallaTix.WPF.ViewModel.Popup;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Forms;
using Stimulsoft.Report;
using Stimulsoft.Report.Export;
using Stimulsoft.Base.Localization;

namespace VallaTix.WPF.ViewModel.Formazione
{
    public class SchedaFormazioneViewModel : WorkspaceViewModel
    {
        #region Private fields
        /// <summary>
        /// Null until the popup returns a choice. Filtra and Esporta refuse to run while it is
        /// null.
        /// </summary>
        private dipendenti _selectedDipendente;
        /// <summary>
        /// Either date may be null. When both are null, the report heading reads as complete
        /// history.
        /// </summary>
        private DateTime? _dataInizio;
        private DateTime? _dataFine;
        private RelayCommand _searchDipendenteCommand;
        private RelayCommand _filtraCommand;
        private RelayCommand _esportaCommand;
        private RelayCommand _esportazioneMultiplaCommand;
        /// <summary>
        /// One context per view model. It is also passed to each DipendentiViewModel popup, so the
        /// picker and the searches share it.
        /// </summary>
        private VallaTix.DAL.Model.TELLEZAModel db = VallaTix.DAL.ModelGlobals.Instance.GetNewDBModel();
        /// <summary>
        /// Filtra writes this field directly and raises one notification, while Esporta goes
        /// through the property.
        /// </summary>
        private IList<VallaTix.DAL.Helpers.DatiCorsoEffettuato> _lstDatiCorsiEffettuati;
        private bool _isBusy;
        #endregion

        #region Constructors
        public SchedaFormazioneViewModel()
        {
            this.BackgroundColor = new SolidColorBrush(App.FormazioneBackColor);
            this.DisplayName = "Schede formazione";
            // With OpenOnce set, this workspace is meant to exist as a single tab.
            this.OpenOnce = true;
            // The period starts on January 1 of the current year. DataFine below carries the
            // current time of day as well as the date.
            this.DataInizio = new DateTime(DateTime.Now.Year, 1, 1);
            this.DataFine = DateTime.Now;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Opens the picker modally. The choice arrives through SelezioneCompletata, whose handler
        /// closes the popup.
        /// </summary>
        private void SearchDipendente()
        {
            try
            {
                var popupVM = new DipendentiViewModel(db);
                var popupV = new DipendentiView();
                // A new popup and a new subscription are created on each call, so each handler
                // serves only its own popup.
                popupVM.SelezioneCompletata += new EventHandler(popupVM_SelezioneCompletata);
                popupV.DataContext = popupVM;
                popupV.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore ricerca dipendente", ex);
            }
        }

        private void popupVM_SelezioneCompletata(Object sender, EventArgs e)
        {
            try
            {
                var popupDipendentiVM = sender as DipendentiViewModel;
                // Only the first selected employee is taken. If none is selected,
                // SelectedDipendente becomes null and DipendenteString shows the prompt again.
                this.SelectedDipendente = popupDipendentiVM.LstDipendenti.FirstOrDefault(x => x.IsSelected);
                popupDipendentiVM.Chiudi();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore aggiunta dipendenti all'evento", ex);
            }
        }

        /// <summary>
        /// async void, because it is a command handler. Exceptions inside the queued body are
        /// caught there, so they never reach the await.
        /// </summary>
        private async void Filtra()
        {
            // This outer catch covers the validation and the dispatcher call, while the inner
            // catch handles failures of the search itself.
            try
            {
                // Returning here also skips the notification at the end of the method.
                if (this.SelectedDipendente == null)
                {
                    ShowExclamation("Selezionare il dipendente!");
                    return;
                }

                // The search runs on the UI thread, queued behind pending input and drawing, so the
                // shared context is never used from two threads. The result is written to the
                // backing field, not to the property, and the grid is notified once below.
                await Dispatcher.CurrentDispatcher.InvokeAsync(() =>
                    {
                        try
                        {
                            _lstDatiCorsiEffettuati = VallaTix.DAL.Repository.EventiFormazioneRepository.Ricerca(this.db, this.SelectedDipendente, this.DataInizio, this.DataFine);
                        }
                        catch (Exception ex)
                        {
                            this.HandleError(this, "Errore ricerca corsi effettuati", ex);
                        }
                    }, DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore ricerca corsi effettuati", ex);
            }

            // This is also raised after the inner catch has handled an error. In that case the
            // grid re-reads the previous list, because the field was not reassigned.
            this.OnPropertyChanged(this.NameOf(p => p.LstDatiCorsiEffettuati));
        }

        /// <summary>
        /// Set before the picker opens and read by its selection handler, so it always holds the
        /// most recently chosen folder.
        /// </summary>
        private String basePath;
        /// <summary>
        /// If the folder dialog is cancelled, no picker opens and no file is written.
        /// </summary>
        private void EsportazioneMultipla()
        {
            try
            {
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    this.basePath = fbd.SelectedPath;
                    var popupDipendentiVM = new DipendentiViewModel(db);
                    popupDipendentiVM.SelezioneCompletata += popupDipendentiVM_SelezioneCompletata;
                    DipendentiView popupV = new DipendentiView() { DataContext = popupDipendentiVM };
                    popupV.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore esportazione multipla schede dipendenti", ex);
            }
        }

        /// <summary>
        /// Fires when the picker confirms the choice. The selected employees are copied into a list
        /// before the popup closes. The PDFs are then built on the UI thread, queued after IsBusy has
        /// drawn the progress bar, so the shared context is not used from two threads.
        /// </summary>
        private async void popupDipendentiVM_SelezioneCompletata(Object sender, EventArgs e)
        {
            var popupDipendentiVM = sender as DipendentiViewModel;
            // The selection is copied into a list before Chiudi runs, and the loop works only from
            // this copy.
            List<dipendenti> listSelezionati = popupDipendentiVM.LstDipendenti.Where(x => x.IsSelected).ToList();
            popupDipendentiVM.Chiudi();
            // Turns the progress bar on. It is turned off after the queued work returns, including
            // after a caught error, since the catch is inside the queued body.
            IsBusy = true;
            await Dispatcher.CurrentDispatcher.InvokeAsync(() =>
            {
                try
                {
                    var exePath = AppDomain.CurrentDomain.BaseDirectory;
                    var reportPath = exePath + "\\Resources\\Report\\SchedaFormazione.mrt";
                    // Each selected employee gets its own search and its own PDF. With no
                    // selection the loop does nothing and the completion message still appears.
                    foreach (var dip in listSelezionati)
                    {
                        // The file name is "Scheda formazione <surname> <name> dal d-M-yyyy al
                        // d-M-yyyy.pdf". For example: "... dal 1-1-2024 al 15-3-2024.pdf".
                        // A missing date leaves its place in the name empty, as in the period
                        // text below. A file with the same name is overwritten.
                        var pdfPath = $"{this.basePath}\\Scheda formazione {dip.cognome} {dip.nome} dal {this.DataInizio:d-M-yyyy} al {this.DataFine:d-M-yyyy}.pdf";
                        // Unlike Esporta, an empty result does not stop the export, so a sheet is
                        // still written for that employee.
                        IList<VallaTix.DAL.Helpers.DatiCorsoEffettuato> lstDatiCorsiEffettuati = VallaTix.DAL.Repository.EventiFormazioneRepository.Ricerca(this.db, dip, this.DataInizio, this.DataFine);
                        StiReport report = new StiReport();
                        // The template is loaded and compiled again for each employee, so each PDF
                        // starts from a fresh report.
                        report.Load(reportPath);
                        StiLocalization.Load(exePath + "\\Resources\\Report\\it.xml");
                        report.Compile();
                        // The variables are assigned after Compile, on the compiled report.
                        report["dataCreazione"] = DateTime.Now.ToShortDateString();
                        report["nomeDipendente"] = dip.cognome + " " + dip.nome;
                        report["nome"] = dip.nome;
                        report["cognome"] = dip.cognome;
                        report["matricola"] = dip.matricola;
                        // If only one date is set, the other one leaves an empty place in the
                        // heading. For example, with only DataFine set the text reads "dal  al"
                        // followed by the end date.
                        if (!this.DataInizio.HasValue && !this.DataFine.HasValue)
                            report["filtroDate"] = "Dati storici completi sulla formazione effettuata";
                        else
                            report["filtroDate"] = $"Dati storici sulla formazione effettuata dal {this.DataInizio:dd/MM/yyyy} al {this.DataFine:dd/MM/yyyy}";
                        // The course list is registered under the name elencoCorsi, the name the
                        // template reads its business data by.
                        report.RegBusinessObject("elencoCorsi", lstDatiCorsiEffettuati);
                        report.Render();
                        StiPdfExportSettings settings = new StiPdfExportSettings();
                        // Images in the PDF use JPEG compression at quality 100 and resolution
                        // 500.
                        settings.ImageCompressionMethod = StiPdfImageCompressionMethod.Jpeg;
                        settings.ImageQuality = 100f;
                        settings.ImageResolution = 500;
                        report.ExportDocument(StiExportFormat.Pdf, pdfPath, settings);
                    }
                    // This message is shown once, after every employee has been processed. An
                    // exception ends the loop, and any PDFs already written remain in the folder.
                    ShowInfo("Esportazione completata!");
                }
                catch (Exception ex)
                {
                    HandleError(this, "Errore esportazione multipla schede dipendenti", ex);
                }
            }, DispatcherPriority.Background);
            IsBusy = false;
        }

        /// <summary>
        /// Shows the sheet in the Stimulsoft WPF viewer; it writes no file. The list is searched
        /// again here for the current employee and dates, so it matches the sheet's heading.
        /// </summary>
        private void Esporta()
        {
            try
            {
                if (this.SelectedDipendente == null)
                {
                    ShowExclamation("Selezionare il dipendente!");
                    return;
                }
                // Assigning through the property also refreshes the grid with the freshly searched
                // list.
                this.LstDatiCorsiEffettuati = VallaTix.DAL.Repository.EventiFormazioneRepository.Ricerca(this.db, this.SelectedDipendente, this.DataInizio, this.DataFine);
                // An empty or null result stops here with a warning, so no report opens.
                if (this.LstDatiCorsiEffettuati == null || this.LstDatiCorsiEffettuati.Count == 0)
                {
                    ShowExclamation("Non sono presenti corsi da esportare");
                    return;
                }
                var exePath = AppDomain.CurrentDomain.BaseDirectory;
                var reportPath = exePath + "\\Resources\\Report\\SchedaFormazione.mrt";
                StiReport report = new StiReport();
                report.Load(reportPath);
                StiLocalization.Load(exePath + "\\Resources\\Report\\it.xml");
                report.Compile();
                report["dataCreazione"] = DateTime.Now.ToShortDateString();
                // The name fields come from the backing field, which holds the same employee as
                // SelectedDipendente.
                report["nomeDipendente"] = this._selectedDipendente.cognome + " " + this._selectedDipendente.nome;
                report["nome"] = this._selectedDipendente.nome;
                report["cognome"] = this._selectedDipendente.cognome;
                report["matricola"] = this._selectedDipendente.matricola;
                if (!this.DataInizio.HasValue && !this.DataFine.HasValue) report["filtroDate"] = "Dati storici completi sulla formazione effettuata"; else report["filtroDate"] = $"Dati storici sulla formazione effettuata dal {this.DataInizio:dd/MM/yyyy} al {this.DataFine:dd/MM/yyyy}";
                report.RegBusinessObject("elencoCorsi", this.LstDatiCorsiEffettuati);
                // Opens the rendered report in the viewer window instead of exporting it to a
                // file.
                report.ShowWithWpf();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore esportazione scheda formazione dipendente", ex);
            }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Indica se necessario visualizzare la progress bar durante operazioni lunghe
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

        /// <summary>
        /// dipendente selezionato
        /// </summary>
        public dipendenti SelectedDipendente
        {
            get
            {
                return _selectedDipendente;
            }
            set
            {
                _selectedDipendente = value;
                OnPropertyChanged(this.NameOf(p => p.SelectedDipendente));
                // DipendenteString is computed from the employee, so it is notified together with
                // it.
                OnPropertyChanged(this.NameOf(p => p.DipendenteString));
            }
        }

        /// <summary>
        /// Riferimento stringa descrizione dipendente (per visualizzazione)
        /// </summary>
        public String DipendenteString
        {
            get
            {
                if (_selectedDipendente == null)
                {
                    return "Selezionare il dipendente";
                }
                else
                {
                    return SelectedDipendente.cognome + " " + SelectedDipendente.nome;
                }
            }
        }

        /// <summary>
        /// Data inizio del periodo di ricerca
        /// </summary>
        public DateTime? DataInizio
        {
            get
            {
                return _dataInizio;
            }
            set
            {
                _dataInizio = value;
                OnPropertyChanged(this.NameOf(p => p.DataInizio));
            }
        }

        /// <summary>
        /// Data fine del periodo di ricerca
        /// </summary>
        public DateTime? DataFine
        {
            get
            {
                return _dataFine;
            }
            set
            {
                _dataFine = value;
                OnPropertyChanged(this.NameOf(p => p.DataFine));
            }
        }

        /// <summary>
        /// lista dati corso effettuato da visualizzare nel datagrid e per l'esportazione in report
        /// </summary>
        public IList<DatiCorsoEffettuato> LstDatiCorsiEffettuati
        {
            get
            {
                return _lstDatiCorsiEffettuati;
            }
            set
            {
                _lstDatiCorsiEffettuati = value;
                OnPropertyChanged(this.NameOf(p => p.LstDatiCorsiEffettuati));
            }
        }
        /// <summary>
        /// Comando ricerca dipendenti 
        /// </summary>
        public ICommand SearchDipendenteCommand
        {
            get
            {
                if (_searchDipendenteCommand == null)
                {
                    // These commands have no CanExecute predicate, so they are always enabled. The
                    // checks happen inside the methods they run.
                    _searchDipendenteCommand = new RelayCommand((param) => this.SearchDipendente());
                }
                return _searchDipendenteCommand;
            }
        }

        /// <summary>
        /// Comando filtraCommand
        /// </summary>
        public ICommand FiltraCommand
        {
            get
            {
                if (_filtraCommand == null)
                {
                    _filtraCommand = new RelayCommand((param) => this.Filtra());
                }
                return _filtraCommand;
            }
        }

        /// <summary>
        /// Comando EsportaCommand
        /// </summary>
        public ICommand EsportaCommand
        {
            get
            {
                if (_esportaCommand == null)
                {
                    _esportaCommand = new RelayCommand((param) => this.Esporta());
                }
                return _esportaCommand;
            }
        }

        /// <summary>
        /// Comando EsportazioneMultiplaCommand
        /// </summary>
        public ICommand EsportazioneMultiplaCommand
        {
            get
            {
                if (_esportazioneMultiplaCommand == null)
                {
                    _esportazioneMultiplaCommand = new RelayCommand((param) => this.EsportazioneMultipla());
                }
                return _esportazioneMultiplaCommand;
            }
        }
        #endregion
    }
}
