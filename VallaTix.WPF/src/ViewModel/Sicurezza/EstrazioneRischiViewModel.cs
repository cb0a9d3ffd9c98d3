#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using EVNODOR.Commons.ExtensionMethods;
using VallaTix.DAL;
using VallaTix.DAL.Helpers;
using VallaTix.DAL.Interfaces;
using VallaTix.DAL.Repository;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using Stimulsoft.Base.Drawing;
using Stimulsoft.Base.Localization;
using Stimulsoft.Report;
using Stimulsoft.Report.CodeDom;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Components.Table;
using Color = System.Drawing.Color;
using FontStyle = System.Drawing.FontStyle;
using MediaColor = System.Windows.Media.Color;

#endregion

namespace VallaTix.WPF.ViewModel.Sicurezza
{
    /// <summary>
    /// Implements the notification interface so that ModelGlobals can call DocumentoRischioChanged.
    /// The registration is made in the constructor and removed in CleanupBeforeClose, so those two
    /// calls must stay paired if either is moved or the workspace lifetime changes.
    /// </summary>
    public class EstrazioneRischiViewModel : WorkspaceViewModel, INeedDocumentoRischioChangedNotifications
    {
        #region privates

        /// <summary>
        /// Built on the first read of GeneraReportCommand and returned from then on, so the view
        /// binds to one command instance for the whole life of the workspace.
        /// </summary>
        private RelayCommand _generaReportCommand;
        /// <summary>
        /// Section switches, all on by default. In document mode each one gates a section of the
        /// per-activity or per-role layout. None of them is read by the data-mode branches, which
        /// always register every list they build.
        /// </summary>
        private bool _estraiRischi = true;
        /// <summary>
        /// Only the role document layout checks this flag. Activity helpers are never given
        /// assignments, so the activity branch has no assignment section to gate.
        /// </summary>
        private bool _estraiIncarichi = true;
        private bool _estraiCorsi = true;
        private bool _estraiLuoghiLavoro = true;
        private bool _estraiProcedure = true;
        private bool _estraiCompetenze = true;
        private bool _estraiAttrezzature = true;
        private bool _estraiMezzi = true;
        private bool _estraiProdottiChimici = true;
        /// <summary>
        /// Checked only in the role document layout, because DPIs are collected only while building
        /// roles, through GetDPIRischio. The activity export never fills a DPI list.
        /// </summary>
        private bool _estraiDPI = true;
        /// <summary>
        /// Backing field of IsBusy. It is raised before the report work is queued and cleared after
        /// the await in GeneraReport, so a bound busy indicator covers the whole build.
        /// </summary>
        private Boolean _isBusy;
        private string _busyMessage;
        /// <summary>
        /// Caches filled on first read by LstAttivita and LstMansioni. Null means they are not
        /// loaded yet, or were dropped by DocumentoRischioChanged. CanGeneraReport and the two
        /// export methods read these fields directly, not through the lazy properties.
        /// </summary>
        private IList<attivita> _lstAttivita = null;
        private IList<mansioni> _lstMansioni = null;
        /// <summary>
        /// Export modes. Both can be true at once. GeneraReport then runs the activity block first
        /// and the role block second, and ends up showing two separate reports.
        /// </summary>
        private Boolean _esportazioneAttivita;
        private Boolean _esportazioneMansioni;
        /// <summary>
        /// Output form. True lays out the document in code on the template's first page. False
        /// loads a data template and registers flat lists. GeneraReport reads only this field;
        /// _estraiVersioneDati is kept as its opposite by the two properties for binding.
        /// </summary>
        private Boolean _estraiVersioneDocumento = true;
        private Boolean _estraiVersioneDati;
        /// <summary>
        /// One data context per view model, created together with the instance. The lazy lists and
        /// the current-document lookup in GeneraReport all read through it, and the export methods
        /// walk navigation properties of entities obtained from it.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();
        /// <summary>
        /// Suffix counter for table names such as TBL1 and TBL2. It is shared by the risk tables
        /// built inside GeneraReport and by AggiungiTabella, which also uses it in field cell
        /// names. It only grows, so a second generation continues numbering where the first
        /// stopped.
        /// </summary>
        private int numTabella = 1;
        /// <summary>
        /// Suffix counter for the names created in AggiungiTitoloETesto. Each title block uses one
        /// value for its band, table and cells, then advances it by one.
        /// </summary>
        private int numHeader = 1;

        #endregion

        #region Constructor

        /// <summary>
        /// Sets the workspace's display data and takes the notification subscription; nothing is
        /// loaded from the database here, because the lists load on first read.
        /// </summary>
        public EstrazioneRischiViewModel()
        {
            DisplayName = "Estrazione rischi";
            OpenOnce = true;
            BackgroundColor = new SolidColorBrush(App.SicurezzaBackColor);
            // Registers for risk-document changes so the cached lists can be dropped and reloaded.
            // CleanupBeforeClose removes this registration.
            ModelGlobals.Instance.SubscribeDocumentoRischioChangedNotification(this);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Builds the report on the UI thread, queued after the busy message has been drawn, so
        /// the shared context is never used from two threads, and then shows it. Both modes can be
        /// on at once: the mansioni branch then fills a StiReport of its own, and both reports are
        /// shown. The viewer is opened after the await returns.
        /// </summary>
        private async void GeneraReport()
        {
            // The outer try covers busy state, awaiting the queued work and opening the viewers.
            // Errors raised inside the queued lambda are handled by the inner catch instead. The
            // lambda then completes normally, so the lines after the await still run.
            try
            {
                // Busy state and message are set before anything is queued, so a bound indicator
                // can show them before the long synchronous build starts on the same thread.
                IsBusy = true;
                BusyMessage = "Estrazione dati in corso...";
                // The report object is created outside the lambda because both the queued work and
                // the ShowWithWpf call after the await use the same instance.
                StiReport report = new StiReport();
                // Holds the activity report when the roles are exported too.
                StiReport reportAttivita = null;
                // Dispatcher.CurrentDispatcher is the dispatcher of the calling thread, here the
                // one that ran the command. The lambda therefore runs on that same thread, later,
                // at Background priority. The await resumes only after the whole lambda has
                // finished, so report and reportAttivita are complete when they are shown.
                await
                    Dispatcher.CurrentDispatcher.InvokeAsync(
                        () =>
                        {
                            // Any exception from export, layout, template loading or the document
                            // lookup is reported here through HandleError. The viewers after the
                            // await then open with whatever report state existed when the error
                            // was raised.
                            try
                            {
                                #region Attività

                                // Activity block. When roles are exported too, this block fills
                                // report first, and the role block below moves it into
                                // reportAttivita before loading its own template.
                                if (_esportazioneAttivita)
                                {
                                    // EsportaAttivita catches its own errors and returns the
                                    // activities it completed. A failure there therefore shows up
                                    // as fewer activities in the report, not as an exception
                                    // reaching this lambda.
                                    IList<AttivitaHelperClass> attivita = EsportaAttivita();

                                    // Templates and the localisation file are resolved against the
                                    // application base directory, so they must be deployed under
                                    // Resources\Report next to the executable.
                                    string basePath = AppDomain.CurrentDomain.BaseDirectory;
                                    // Per-activity index for DataTable names. With two activities
                                    // the first gets tblCorsiMansData0, tblCompMans0, tblAttrData0
                                    // and so on, and the second gets the same prefixes ending in
                                    // 1.
                                    int contaTabelle = 0;
                                    // Document mode. The template supplies the page and its
                                    // styles, and every title and table is appended to its first
                                    // page in code, one activity after another.
                                    if (_estraiVersioneDocumento)
                                    {
                                        string path = basePath + @"\Resources\Report\ReportAttivita.mrt";
                                        // Loading the template replaces any previous content of
                                        // the report.
                                        report.Load(path);
                                        // Loads Italian strings for the Stimulsoft user interface
                                        // from the resources folder. Every branch reloads it on
                                        // each generation, just after loading its template.
                                        StiLocalization.Load(basePath + @"\Resources\Report\it.xml");

                                        // All generated components are added to the template's
                                        // first page. A template without pages makes this indexing
                                        // throw, and the inner catch reports the error.
                                        StiPage myPage = report.Pages[0];

                                        // Sections for each activity come in a fixed order: title
                                        // with note, risks, courses, competences, equipment,
                                        // vehicles, workplaces, chemical products, procedures.
                                        // Each section except risks is skipped when its flag is
                                        // off or its list is empty.
                                        foreach (var attivitaHelper in attivita)
                                        {
                                            // The title carries the activity description, with the
                                            // note as a second row whenever the note is not null.
                                            // An empty note still produces that second row.
                                            AggiungiTitoloETesto(myPage,
                                                $"Attività: {attivitaHelper.Descrizione}",
                                                attivitaHelper.Note, 10f);

                                            #region attivita

                                            // Unlike the other sections, the risk table is built
                                            // even when the activity has no risks. It then holds
                                            // only its header row.
                                            if (EstraiRischi)
                                            {
                                                AggiungiTitoloETesto(myPage,
                                                    "Rischi associati all'attività", null, 10f);

                                                // Risk cells are filled with literal values instead
                                                // of being bound to a registered DataTable. This
                                                // lets each risk row carry its own background
                                                // colour, taken from its grade.
                                                StiTable rischi = new StiTable();
                                                // Takes the next shared table number, for example
                                                // TBL4 after three earlier tables. The counter
                                                // advances right after, so the next AggiungiTabella
                                                // call, which reads the same field, gets TBL5.
                                                rischi.Name = $"TBL{numTabella}";
                                                rischi.ColumnCount = 3;
                                                // One header row plus one row per risk. Four risks
                                                // give five rows and, with three columns, fifteen
                                                // cells after CreateCell.
                                                rischi.RowCount = attivitaHelper.LstRischi.Count + 1;
                                                rischi.HeaderRowsCount = 1;
                                                rischi.FooterRowsCount = 0;
                                                rischi.Width = myPage.Width;
                                                // Height is twelve grid steps of the page, the same
                                                // starting height AggiungiTabella gives its tables.
                                                rischi.Height = myPage.GridSize*12;
                                                myPage.Components.Add(rischi);
                                                // CreateCell fills Components with ColumnCount ×
                                                // RowCount cells. The indexing below takes them as
                                                // created row by row: header cells first, then each
                                                // data row in turn.
                                                rischi.CreateCell();
                                                rischi.TableStyle = (StiTableStyle)12;
                                                numTabella++;
                                                // Header cells 0 to 2 get bold Arial 9 in black on
                                                // light grey, centred, with a grey border on every
                                                // side.
                                                for (int i = 0; i < 3; i++)
                                                {
                                                    StiTableCell cell =
                                                        rischi.Components[i] as StiTableCell;
                                                    cell.HorAlignment = StiTextHorAlignment.Center;
                                                    cell.VertAlignment = StiVertAlignment.Center;
                                                    // Assigning a new StiBorder replaces the cell's
                                                    // border object, so the Side assignment a few lines
                                                    // below acts on this new border.
                                                    cell.Border = new StiBorder(StiBorderSides.All,
                                                        Color.FromArgb(255, 127, 127, 127), 1d,
                                                        StiPenStyle.Solid, false, 4,
                                                        new StiSolidBrush(Color.Black), false);
                                                    cell.Brush =
                                                        new StiSolidBrush(Color.FromArgb(255, 216, 216,
                                                            216));
                                                    cell.Font = new Font("Arial", 9,
                                                        FontStyle.Bold);
                                                    cell.Border.Side = StiBorderSides.All;
                                                    cell.Margins = new StiMargins(2f, 2f, 2f, 2f);
                                                    cell.TextBrush =
                                                        new StiSolidBrush(Color.FromArgb(255, 0, 0, 0));
                                                    cell.CanGrow = true;
                                                    cell.WordWrap = true;
                                                    // Header order must match the order in which each
                                                    // risk row writes its three cells: name, grade, then
                                                    // origin with note.
                                                    switch (i)
                                                    {
                                                        case 0:
                                                            cell.Text.Value = "RISCHIO";
                                                            break;
                                                        case 1:
                                                            cell.Text.Value = "GRADO RISCHIO";
                                                            break;
                                                        case 2:
                                                            cell.Text.Value = "NOTE";
                                                            break;
                                                    }
                                                }
                                                // count is the flat index of the next data cell. It
                                                // starts after the three header cells and advances
                                                // by three per risk. For the second risk (index 1)
                                                // the cells are 6, 7 and 8.
                                                int count = 3;
                                                // Risks come in the order of the list
                                                // EsportaAttivita filled from its dictionary. The
                                                // number of loop passes matches RowCount − 1, so
                                                // count never runs past the last cell.
                                                foreach (RischiReportHelper rischio in attivitaHelper.LstRischi)
                                                {
                                                    StiTableCell cell = rischi.Components[count] as
                                                        StiTableCell;
                                                    cell.Text.Value = rischio.Rischio;
                                                    // Side is set on the cell's current border, which
                                                    // the next statement replaces with a new StiBorder
                                                    // that already covers all sides.
                                                    cell.Border.Side = StiBorderSides.All;
                                                    cell.Border = new StiBorder(StiBorderSides.All,
                                                        Color.FromArgb(255, 127, 127, 127), 1d,
                                                        StiPenStyle.Solid, false, 4,
                                                        new StiSolidBrush(Color.Black), false);
                                                    cell.Margins = new StiMargins(5f, 5f, 2f, 2f);
                                                    cell.CanGrow = true;
                                                    cell.WordWrap = true;
                                                    cell.VertAlignment = StiVertAlignment.Center;
                                                    cell.HorAlignment = StiTextHorAlignment.Left;
                                                    count++;

                                                    cell = rischi.Components[count] as StiTableCell;
                                                    // Grade text as composed during export, for example
                                                    // 'Medio (prob. 2 / danno 3)' for the highest grade
                                                    // kept for this risk.
                                                    cell.Text.Value = rischio.GradoRischio;
                                                    cell.Border.Side = StiBorderSides.All;
                                                    cell.Border = new StiBorder(StiBorderSides.All,
                                                        Color.FromArgb(255, 127, 127, 127), 1d,
                                                        StiPenStyle.Solid, false, 4,
                                                        new StiSolidBrush(Color.Black), false);
                                                    cell.Margins = new StiMargins(5f, 5f, 2f, 2f);
                                                    cell.CanGrow = true;
                                                    cell.WordWrap = true;
                                                    cell.VertAlignment = StiVertAlignment.Center;
                                                    cell.HorAlignment = StiTextHorAlignment.Left;
                                                    // The background comes from the colour of the
                                                    // highest-valued grade kept for this risk. Alpha is
                                                    // fixed at 255, so the cell is always fully opaque.
                                                    cell.Brush =
                                                        new StiSolidBrush(Color.FromArgb(255,
                                                            rischio.BackgroundColor.R,
                                                            rischio.BackgroundColor.G,
                                                            rischio.BackgroundColor.B));

                                                    count++;

                                                    cell = rischi.Components[count] as StiTableCell;
                                                    // Origin and note on separate lines. Origins
                                                    // appended during export are already split by CR LF,
                                                    // so a risk reached through three paths shows three
                                                    // origin lines and then the note. A null note leaves
                                                    // an empty last line.
                                                    cell.Text.Value =
                                                        $"{rischio.Provenienza}\r\n{rischio.Note}";
                                                    cell.Border.Side = StiBorderSides.All;
                                                    cell.Border = new StiBorder(StiBorderSides.All,
                                                        Color.FromArgb(255, 127, 127, 127), 1d,
                                                        StiPenStyle.Solid, false, 4,
                                                        new StiSolidBrush(Color.Black), false);
                                                    cell.Margins = new StiMargins(5f, 5f, 2f, 2f);
                                                    cell.CanGrow = true;
                                                    cell.WordWrap = true;
                                                    cell.VertAlignment = StiVertAlignment.Center;
                                                    cell.HorAlignment = StiTextHorAlignment.Left;

                                                    count++;
                                                }
                                            }

                                            #endregion

                                            #region corsi

                                            // Courses for this activity merge those linked to its
                                            // equipment, vehicles, workplaces and chemical
                                            // products, one row per course id.
                                            if (EstraiCorsi)
                                            {
                                                if (attivitaHelper.LstCorsi.Count > 0)
                                                {
                                                    // The activity's note is passed again as the second
                                                    // row of this title, so it appears under the course
                                                    // heading as well as under the activity title.
                                                    AggiungiTitoloETesto(myPage,
                                                        $"Corsi legati all'attività: {attivitaHelper.Descrizione}",
                                                        attivitaHelper.Note, 10f);

                                                    // Each section copies its helpers into a DataTable.
                                                    // Columns built this way default to string type, and
                                                    // their names become the field names in the cells
                                                    // AggiungiTabella binds.
                                                    DataTable dtCorsi = new DataTable();
                                                    // The table name becomes the data source name in the
                                                    // report dictionary and the prefix of every field
                                                    // expression in the bound cells. contaTabelle
                                                    // grows once per activity, so each one's names
                                                    // are its own.
                                                    dtCorsi.TableName = $"tblCorsiMansData{contaTabelle}";
                                                    // Column order here becomes the printed column
                                                    // order, because AggiungiTabella walks dt.Columns in
                                                    // sequence for both header and field cells.
                                                    dtCorsi.Columns.Add(new DataColumn("NOME"));
                                                    dtCorsi.Columns.Add(new DataColumn("DESCRIZIONE"));
                                                    dtCorsi.Columns.Add(new DataColumn("TIPO"));
                                                    dtCorsi.Columns.Add(new DataColumn("PERIODICITA"));
                                                    dtCorsi.Columns.Add(new DataColumn("PROVENIENZA"));
                                                    foreach (CorsiReportHelper corso in attivitaHelper.LstCorsi)
                                                    {
                                                        var row = dtCorsi.NewRow();
                                                        row["NOME"] = corso.Nome;
                                                        row["DESCRIZIONE"] = corso.Descrizione;
                                                        row["TIPO"] = corso.Tipo;
                                                        row["PERIODICITA"] = corso.Periodicita;
                                                        row["PROVENIENZA"] = corso.Provenienza;
                                                        dtCorsi.Rows.Add(row);
                                                    }
                                                    // RegData registers the table under its TableName,
                                                    // and Synchronize brings the report dictionary in
                                                    // line with the registered data. AggiungiTabella
                                                    // then binds a table to that same name. All of this
                                                    // happens before the single Compile that follows the
                                                    // loop.
                                                    report.RegData(dtCorsi);
                                                    report.Dictionary.Synchronize();

                                                    AggiungiTabella(myPage,
                                                        dtCorsi);
                                                }
                                            }

                                            #endregion

                                            #region Competenze

                                            // Competences are titled without the note. Only name,
                                            // description and origin are exported.
                                            if (EstraiCompetenze)
                                            {
                                                if (attivitaHelper.LstCompetenze.Count > 0)
                                                {
                                                    AggiungiTitoloETesto(myPage,
                                                        $"Competenze necessarie per l'attività: {attivitaHelper.Descrizione}",
                                                        null, 10f);

                                                    DataTable dtComp = new DataTable();
                                                    // The tblCompMans prefix is used for competences in
                                                    // both branches. Within one report, the per-activity
                                                    // index keeps each name unique.
                                                    dtComp.TableName = $"tblCompMans{contaTabelle}";
                                                    dtComp.Columns.Add(new DataColumn("NOME"));
                                                    dtComp.Columns.Add(new DataColumn("DESCRIZIONE"));
                                                    dtComp.Columns.Add(new DataColumn("PROVENIENZA"));
                                                    foreach (CompetenzeReportHelper comp in attivitaHelper.LstCompetenze)
                                                    {
                                                        var row = dtComp.NewRow();
                                                        row["NOME"] = comp.Nome;
                                                        row["DESCRIZIONE"] = comp.Descrizione;
                                                        row["PROVENIENZA"] = comp.Provenienza;
                                                        dtComp.Rows.Add(row);
                                                    }
                                                    report.RegData(dtComp);
                                                    report.Dictionary.Synchronize();
                                                    AggiungiTabella(myPage,
                                                        dtComp);
                                                }
                                            }

                                            #endregion

                                            #region Attrezzature

                                            // Equipment rows list description, note and the origin
                                            // lines collected while merging by equipment id.
                                            if (EstraiAttrezzature)
                                            {
                                                if (attivitaHelper.LstAttrezzature.Count > 0)
                                                {
                                                    AggiungiTitoloETesto(myPage,
                                                        "Attrezzature legate all'attività",
                                                        null, 10f);

                                                    DataTable dtAttrezzature = new DataTable();
                                                    // Named with the current activity's index, for
                                                    // example tblAttrData1 for the second activity.
                                                    dtAttrezzature.TableName = $"tblAttrData{contaTabelle}";
                                                    dtAttrezzature.Columns.Add(new DataColumn("DESCRIZIONE"));
                                                    dtAttrezzature.Columns.Add(new DataColumn("NOTE"));
                                                    dtAttrezzature.Columns.Add(new DataColumn("PROVENIENZA"));
                                                    foreach (
                                                        AttrezzatureReportHelper attrezz in
                                                            attivitaHelper.LstAttrezzature)
                                                    {
                                                        var row = dtAttrezzature.NewRow();
                                                        row["DESCRIZIONE"] = attrezz.Descrizione;
                                                        row["NOTE"] = attrezz.Note;
                                                        row["PROVENIENZA"] = attrezz.Provenienza;
                                                        dtAttrezzature.Rows.Add(row);
                                                    }
                                                    // Registered and synchronized just like the course
                                                    // table above, before the bound table is appended.
                                                    report.RegData(dtAttrezzature);
                                                    report.Dictionary.Synchronize();

                                                    AggiungiTabella(myPage,
                                                        dtAttrezzature);
                                                }
                                            }

                                            #endregion

                                            #region Mezzi

                                            // Vehicles follow the same pattern: titled without the
                                            // note, then a three-column table bound to the
                                            // registered data.
                                            if (EstraiMezzi)
                                            {
                                                if (attivitaHelper.LstMezzi.Count > 0)
                                                {
                                                    AggiungiTitoloETesto(myPage,
                                                        "Mezzi legati all'attività",
                                                        null, 10f);

                                                    DataTable dtMezzi = new DataTable();
                                                    // The name carries the activity index, so vehicle
                                                    // tables of different activities bind to different
                                                    // data sources.
                                                    dtMezzi.TableName = $"tblMezziData{contaTabelle}";
                                                    dtMezzi.Columns.Add(new DataColumn("DESCRIZIONE"));
                                                    dtMezzi.Columns.Add(new DataColumn("NOTE"));
                                                    dtMezzi.Columns.Add(new DataColumn("PROVENIENZA"));
                                                    foreach (MezziReportHelper mezzo in attivitaHelper.LstMezzi)
                                                    {
                                                        var row = dtMezzi.NewRow();
                                                        row["DESCRIZIONE"] = mezzo.Descrizione;
                                                        row["NOTE"] = mezzo.Note;
                                                        row["PROVENIENZA"] = mezzo.Provenienza;
                                                        dtMezzi.Rows.Add(row);
                                                    }
                                                    report.RegData(dtMezzi);
                                                    report.Dictionary.Synchronize();

                                                    AggiungiTabella(myPage,
                                                        dtMezzi);
                                                }
                                            }

                                            #endregion

                                            #region Luoghi di lavoro

                                            // Workplaces: titled without the note, with
                                            // description, note and origin columns.
                                            if (EstraiLuoghiLavoro)
                                            {
                                                if (attivitaHelper.LstLuoghiLavoro.Count > 0)
                                                {
                                                    AggiungiTitoloETesto(myPage,
                                                        "Luoghi di lavoro legati all'attività",
                                                        null, 10f);

                                                    DataTable dtLuoghiLav = new DataTable();
                                                    // tblLuoghiLavoro plus the activity index, for
                                                    // example tblLuoghiLavoro0 for the first activity.
                                                    dtLuoghiLav.TableName = $"tblLuoghiLavoro{contaTabelle}";
                                                    dtLuoghiLav.Columns.Add(new DataColumn("DESCRIZIONE"));
                                                    dtLuoghiLav.Columns.Add(new DataColumn("NOTE"));
                                                    dtLuoghiLav.Columns.Add(new DataColumn("PROVENIENZA"));
                                                    foreach (
                                                        LuoghiLavoroReportHelper luogo in
                                                            attivitaHelper.LstLuoghiLavoro)
                                                    {
                                                        var row = dtLuoghiLav.NewRow();
                                                        row["DESCRIZIONE"] = luogo.Descrizione;
                                                        row["NOTE"] = luogo.Note;
                                                        row["PROVENIENZA"] = luogo.Provenienza;
                                                        dtLuoghiLav.Rows.Add(row);
                                                    }
                                                    report.RegData(dtLuoghiLav);
                                                    report.Dictionary.Synchronize();

                                                    AggiungiTabella(myPage,
                                                        dtLuoghiLav);
                                                }
                                            }

                                            #endregion

                                            #region Prodotti chimici

                                            // Chemical products: same layout as equipment,
                                            // vehicles and workplaces.
                                            if (EstraiProdottiChimici)
                                            {
                                                if (attivitaHelper.LstProdottiChimici.Count > 0)
                                                {
                                                    AggiungiTitoloETesto(myPage,
                                                        "Prodotti chimici legati all'attività",
                                                        null, 10f);

                                                    DataTable dtProdChimici = new DataTable();
                                                    // tblProdottiChimici plus the activity index keeps
                                                    // each activity's product data source separate.
                                                    dtProdChimici.TableName = $"tblProdottiChimici{contaTabelle}";
                                                    dtProdChimici.Columns.Add(new DataColumn("DESCRIZIONE"));
                                                    dtProdChimici.Columns.Add(new DataColumn("NOTE"));
                                                    dtProdChimici.Columns.Add(new DataColumn("PROVENIENZA"));
                                                    foreach (
                                                        ProdottiChimiciReportHelper prod in
                                                            attivitaHelper.LstProdottiChimici)
                                                    {
                                                        var row = dtProdChimici.NewRow();
                                                        row["DESCRIZIONE"] = prod.Descrizione;
                                                        row["NOTE"] = prod.Note;
                                                        row["PROVENIENZA"] = prod.Provenienza;
                                                        dtProdChimici.Rows.Add(row);
                                                    }
                                                    report.RegData(dtProdChimici);
                                                    report.Dictionary.Synchronize();

                                                    AggiungiTabella(myPage,
                                                        dtProdChimici);
                                                }
                                            }

                                            #endregion

                                            #region Procedure

                                            // Procedures print name, description and origin.
                                            // Nothing else is linked to them during export.
                                            if (EstraiProcedure)
                                            {
                                                if (attivitaHelper.LstProcedure.Count > 0)
                                                {
                                                    AggiungiTitoloETesto(myPage,
                                                        "Procedure legate all'attività",
                                                        null, 10f);

                                                    DataTable dtProcedure = new DataTable();
                                                    // tblProcedure plus the activity index, for the same
                                                    // uniqueness reason as the other sections.
                                                    dtProcedure.TableName = $"tblProcedure{contaTabelle}";
                                                    dtProcedure.Columns.Add(new DataColumn("NOME"));
                                                    dtProcedure.Columns.Add(new DataColumn("DESCRIZIONE"));
                                                    dtProcedure.Columns.Add(new DataColumn("PROVENIENZA"));
                                                    foreach (
                                                        ProcedureHelperClass procedura in
                                                            attivitaHelper.LstProcedure)
                                                    {
                                                        var row = dtProcedure.NewRow();
                                                        row["NOME"] = procedura.Nome;
                                                        row["DESCRIZIONE"] = procedura.Descrizione;
                                                        row["PROVENIENZA"] = procedura.Provenienza;
                                                        dtProcedure.Rows.Add(row);
                                                    }
                                                    report.RegData(dtProcedure);
                                                    report.Dictionary.Synchronize();

                                                    AggiungiTabella(myPage,
                                                        dtProcedure);
                                                }
                                            }

                                            #endregion
                                            // Advanced once per activity, after all its sections.
                                            // It advances even when an activity emitted no table,
                                            // so indexes follow activity order, not table count.
                                            contaTabelle++;
                                        }

                                        // Compile runs once, after every activity has been laid
                                        // out and every DataTable registered, so the compiled
                                        // report includes all of them.
                                        report.Compile();
                                        // The creation date uses the short date format of the
                                        // current culture.
                                        report["dataCreazione"] = DateTime.Now.ToShortDateString();
                                        // Reads the current risk-assessment document through the
                                        // view model's shared context.
                                        var docRischio =
                                            db.DocumentoValutazioneRischio.FirstOrDefault(
                                                x => x.id == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente);
                                        // Shown as '«Nome» valido dal «inizio» al «fine»', with
                                        // both dates in the current culture's short format. If no
                                        // document has the current id, docRischio is null, reading
                                        // Nome throws, and the inner catch reports the error.
                                        report["docValutazioneRischio"] = $"{docRischio.Nome} valido dal {docRischio.InizioValidita.ToShortDateString()} al {docRischio.FineValidita.ToShortDateString()}";
                                    }
                                    else
                                    {
                                        // Data mode for activities. There is one flat list per
                                        // section, covering all selected activities, and every
                                        // record is tagged with its activity's description. The
                                        // lists are registered after Compile, and none of the
                                        // section flags is consulted.
                                        List<ReportDatiMansioni_Rischi> lstDatiRischi =
                                            new List<ReportDatiMansioni_Rischi>();
                                        List<ReportDatiMansioni_Competenze> lstDatiCompetenze =
                                            new List<ReportDatiMansioni_Competenze>();
                                        List<ReportDatiMansioni_Corsi> lstDatiCorsi =
                                            new List<ReportDatiMansioni_Corsi>();
                                        // Nothing adds to this list in the activity branch. It is
                                        // still registered below, so the template finds an empty
                                        // LstDatiIncarichi.
                                        List<ReportDatiMansioni_Incarichi> lstDatiIncarichi =
                                            new List<ReportDatiMansioni_Incarichi>();
                                        List<ReportDatiMansioni_Attrezzature> lstDatiAttrezzature =
                                            new List<ReportDatiMansioni_Attrezzature>();
                                        List<ReportDatiMansioni_Mezzi> lstDatiMezzi =
                                            new List<ReportDatiMansioni_Mezzi>();
                                        List<ReportDatiMansioni_LuoghiLavoro> lstDatiLuoghiLavoro =
                                            new List<ReportDatiMansioni_LuoghiLavoro>();
                                        List<ReportDatiMansioni_ProdottiChimici> lstDatiProdottiChimici =
                                            new List<ReportDatiMansioni_ProdottiChimici>();
                                        List<ReportDatiMansioni_Procedure> lstDatiProcedure =
                                            new List<ReportDatiMansioni_Procedure>();

                                        // Records are grouped by activity, in the order the
                                        // activities were selected from the cached list, and keep
                                        // each helper list's order within an activity.
                                        foreach(AttivitaHelperClass attivitaHelper in attivita)
                                        {
                                            foreach (RischiReportHelper rischio in attivitaHelper.LstRischi)
                                            {
                                                // CopyFrom is an extension from the commons library.
                                                // Its result is cast back to the record type, and
                                                // the cast throws InvalidCastException if the
                                                // returned object is of another type.
                                                var data = (ReportDatiMansioni_Rischi)new ReportDatiMansioni_Rischi().CopyFrom(rischio);
                                                // Attivita is assigned after CopyFrom, so the
                                                // activity description is its final value whatever
                                                // the copy transferred.
                                                data.Attivita = attivitaHelper.Descrizione;
                                                lstDatiRischi.Add(data);
                                            }
                                            foreach (CompetenzeReportHelper comp in attivitaHelper.LstCompetenze)
                                            {
                                                var data = (ReportDatiMansioni_Competenze)new ReportDatiMansioni_Competenze().CopyFrom(comp);
                                                data.Attivita = attivitaHelper.Descrizione;
                                                lstDatiCompetenze.Add(data);
                                            }
                                            foreach (CorsiReportHelper corso in attivitaHelper.LstCorsi)
                                            {
                                                var data = (ReportDatiMansioni_Corsi)new ReportDatiMansioni_Corsi().CopyFrom(corso);
                                                data.Attivita = attivitaHelper.Descrizione;
                                                lstDatiCorsi.Add(data);
                                            }
                                            foreach (AttrezzatureReportHelper attrezz in attivitaHelper.LstAttrezzature)
                                            {
                                                var data = (ReportDatiMansioni_Attrezzature)new ReportDatiMansioni_Attrezzature().CopyFrom(attrezz);
                                                data.Attivita = attivitaHelper.Descrizione;
                                                lstDatiAttrezzature.Add(data);
                                            }
                                            foreach(MezziReportHelper mezzo in attivitaHelper.LstMezzi)
                                            {
                                                var data = (ReportDatiMansioni_Mezzi)new ReportDatiMansioni_Mezzi().CopyFrom(mezzo);
                                                data.Attivita = attivitaHelper.Descrizione;
                                                lstDatiMezzi.Add(data);
                                            }

                                            foreach (LuoghiLavoroReportHelper luogo in attivitaHelper.LstLuoghiLavoro)
                                            {
                                                var data = (ReportDatiMansioni_LuoghiLavoro)new ReportDatiMansioni_LuoghiLavoro().CopyFrom(luogo);
                                                data.Attivita = attivitaHelper.Descrizione;
                                                lstDatiLuoghiLavoro.Add(data);
                                            }

                                            foreach (ProdottiChimiciReportHelper prodotto in attivitaHelper.LstProdottiChimici)
                                            {
                                                var data = (ReportDatiMansioni_ProdottiChimici)new ReportDatiMansioni_ProdottiChimici().CopyFrom(prodotto);
                                                data.Attivita = attivitaHelper.Descrizione;
                                                lstDatiProdottiChimici.Add(data);
                                            }

                                            foreach (ProcedureHelperClass procedura in attivitaHelper.LstProcedure)
                                            {
                                                var data = (ReportDatiMansioni_Procedure)new ReportDatiMansioni_Procedure().CopyFrom(procedura);
                                                data.Attivita = attivitaHelper.Descrizione;
                                                lstDatiProcedure.Add(data);
                                            }
                                        }

                                        // The data template is loaded only after all lists are
                                        // built. The lists reach the report only through
                                        // RegBusinessObject, after Compile.
                                        string path = basePath + @"\Resources\Report\ReportAttivitaDati.mrt";
                                        report.Load(path);
                                        StiLocalization.Load(basePath + @"\Resources\Report\it.xml");
                                        // In this mode Compile comes before the data is
                                        // registered. That is the reverse of document mode, where
                                        // every DataTable is registered before Compile.
                                        report.Compile();
                                        // Same creation-date variable as in document mode, in the
                                        // current culture's short date format.
                                        report["dataCreazione"] = DateTime.Now.ToShortDateString();
                                        var docRischio =
                                            db.DocumentoValutazioneRischio.FirstOrDefault(
                                                x => x.id == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente);
                                        // Same document text, and the same behaviour on a missing
                                        // document, as in the activity document branch above.
                                        report["docValutazioneRischio"] = $"{docRischio.Nome} valido dal {docRischio.InizioValidita.ToShortDateString()} al {docRischio.FineValidita.ToShortDateString()}";

                                        // The registration names must match the business object
                                        // names used in the .mrt template, or the template finds
                                        // no data.
                                        report.RegBusinessObject("LstDatiRischi", lstDatiRischi);
                                        report.RegBusinessObject("LstDatiCompetenze", lstDatiCompetenze);
                                        report.RegBusinessObject("LstDatiCorsi", lstDatiCorsi);
                                        report.RegBusinessObject("LstDatiIncarichi", lstDatiIncarichi);
                                        report.RegBusinessObject("LstDatiAttrezzature", lstDatiAttrezzature);
                                        report.RegBusinessObject("LstDatiMezzi", lstDatiMezzi);
                                        report.RegBusinessObject("LstDatiLuoghiLavoro", lstDatiLuoghiLavoro);
                                        report.RegBusinessObject("LstDatiProcedure", lstDatiProcedure);
                                        report.RegBusinessObject("LstDatiProdottiChimici", lstDatiProdottiChimici);
                                    }
                                }
                                #endregion

                                #region Mansioni
                                // Role block. It runs after the activity block when both modes are
                                // on, and builds its own basePath and contaTabelle within its own
                                // scope.
                                if (_esportazioneMansioni)
                                {
                                    // EsportaMansioni also catches its own errors and returns the
                                    // roles completed before a failure.
                                    List<MansioniReportHelper> mansioni = EsportaMansioni();
                                    // The activity report is kept aside, so the role template
                                    // loaded below does not replace it.
                                    if (_esportazioneAttivita)
                                    {
                                        // The activity report now lives in reportAttivita, and
                                        // report points to a fresh StiReport. With only role
                                        // export on, report is used exactly as created before the
                                        // await.
                                        reportAttivita = report;
                                        report = new StiReport();
                                    }
                                    string basePath = AppDomain.CurrentDomain.BaseDirectory;
                                    // Restarts at 0 for roles. Names such as tblCorsiMansData0
                                    // repeat those of the activity branch, but when both modes run
                                    // each set is registered in its own StiReport.
                                    int contaTabelle = 0;

                                    if (_estraiVersioneDocumento)
                                    {
                                        // The role document layout uses ReportMansioniTest.mrt. As
                                        // in the activity branch, every component is added to its
                                        // first page.
                                        string path = basePath + @"\Resources\Report\ReportMansioniTest.mrt";
                                        report.Load(path);
                                        StiLocalization.Load(basePath + @"\Resources\Report\it.xml");

                                        StiPage myPage = report.Pages[0];

                                        // Sections for each role: title with note, linked
                                        // activities, risks, assignments, courses, competences,
                                        // equipment, vehicles, workplaces, chemical products,
                                        // procedures and DPIs.
                                        foreach (var mansione in mansioni)
                                        {
                                            AggiungiTitoloETesto(myPage,
                                                $"Mansione: {mansione.Descrizione}",
                                                mansione.Note, 10f);

                                            #region attivita

                                            // The activity list has no flag of its own. It appears
                                            // whenever the role has at least one linked activity.
                                            if (mansione.LstAttivita.Count > 0)
                                            {
                                                // The role's note is shown again under this heading,
                                                // as it is under the assignment and course headings
                                                // that also pass mansione.Note.
                                                AggiungiTitoloETesto(myPage,
                                                    $"Attività legate alla mansione: {mansione.Descrizione}",
                                                    mansione.Note, 10f);

                                                DataTable dtAtt = new DataTable();
                                                // As in the activity branch, contaTabelle grows
                                                // once per role, so each role's names are its own.
                                                dtAtt.TableName = $"tblAttData{contaTabelle}";
                                                dtAtt.Columns.Add(new DataColumn("DESCRIZIONE"));
                                                dtAtt.Columns.Add(new DataColumn("NOTE"));
                                                // Activity helpers of a role carry only description
                                                // and note, which are the only two columns this
                                                // table has.
                                                foreach (AttivitaHelperClass attivita in mansione.LstAttivita)
                                                {
                                                    var row = dtAtt.NewRow();
                                                    row["DESCRIZIONE"] = attivita.Descrizione;
                                                    row["NOTE"] = attivita.Note;
                                                    dtAtt.Rows.Add(row);
                                                }
                                                report.RegData(dtAtt);
                                                report.Dictionary.Synchronize();

                                                AggiungiTabella(myPage,
                                                    dtAtt);
                                            }

                                            #endregion

                                            #region rischi

                                            // Role risk table, built like the activity one: header
                                            // cells 0 to 2, then three cells per risk starting at
                                            // 3. A role with no risks gets a table with only a
                                            // header.
                                            if (EstraiRischi)
                                            {
                                                AggiungiTitoloETesto(myPage,
                                                    "Rischi associati alla mansione", null, 10f);

                                                StiTable rischi = new StiTable();
                                                // Shares the numTabella counter with
                                                // AggiungiTabella, so role tables continue the
                                                // numbering of everything built before them in this
                                                // and earlier generations.
                                                rischi.Name = $"TBL{numTabella}";
                                                rischi.ColumnCount = 3;
                                                rischi.RowCount = mansione.LstRischi.Count + 1;
                                                rischi.HeaderRowsCount = 1;
                                                rischi.FooterRowsCount = 0;
                                                rischi.Width = myPage.Width;
                                                rischi.Height = myPage.GridSize* 12;
                                                myPage.Components.Add(rischi);
                                                // Cells are created after ColumnCount and RowCount
                                                // are set, so their number matches the rows needed
                                                // for this role's risks.
                                                rischi.CreateCell();
                                                rischi.TableStyle = (StiTableStyle)12;
                                                numTabella++;
                                                for (int i = 0; i < 3; i++)
                                                {
                                                    StiTableCell cell =
                                                        rischi.Components[i] as StiTableCell;
                                                    cell.HorAlignment = StiTextHorAlignment.Center;
                                                    cell.VertAlignment = StiVertAlignment.Center;
                                                    cell.Border = new StiBorder(StiBorderSides.All,
                                                        Color.FromArgb(255, 127, 127, 127), 1d,
                                                        StiPenStyle.Solid, false, 4,
                                                        new StiSolidBrush(Color.Black), false);
                                                    cell.Brush =
                                                        new StiSolidBrush(Color.FromArgb(255, 216, 216,
                                                            216));
                                                    cell.Font = new Font("Arial", 9,
                                                        FontStyle.Bold);
                                                    cell.Border.Side = StiBorderSides.All;
                                                    cell.Margins = new StiMargins(2f, 2f, 2f, 2f);
                                                    cell.TextBrush =
                                                        new StiSolidBrush(Color.FromArgb(255, 0, 0, 0));
                                                    cell.CanGrow = true;
                                                    cell.WordWrap = true;
                                                    switch (i)
                                                    {
                                                        case 0:
                                                            cell.Text.Value = "RISCHIO";
                                                            break;
                                                        case 1:
                                                            cell.Text.Value = "GRADO RISCHIO";
                                                            break;
                                                        case 2:
                                                            cell.Text.Value = "NOTE";
                                                            break;
                                                    }
                                                }
                                                // Same indexing as the activity table. For a role
                                                // with three risks, the last row uses cells 9, 10
                                                // and 11 out of 12.
                                                int count = 3;
                                                foreach (
                                                    RischiReportHelper rischio in mansione.LstRischi)
                                                {
                                                    StiTableCell cell = rischi.Components[count] as
                                                        StiTableCell;
                                                    // Risk name as stored for the first path that
                                                    // reached this risk within the role.
                                                    cell.Text.Value = rischio.Rischio;
                                                    cell.Border.Side = StiBorderSides.All;
                                                    cell.Border = new StiBorder(StiBorderSides.All,
                                                        Color.FromArgb(255, 127, 127, 127), 1d,
                                                        StiPenStyle.Solid, false, 4,
                                                        new StiSolidBrush(Color.Black), false);
                                                    cell.Margins = new StiMargins(5f, 5f, 2f, 2f);
                                                    cell.CanGrow = true;
                                                    cell.WordWrap = true;
                                                    cell.VertAlignment = StiVertAlignment.Center;
                                                    cell.HorAlignment = StiTextHorAlignment.Left;
                                                    count++;

                                                    cell = rischi.Components[count] as StiTableCell;
                                                    cell.Text.Value = rischio.GradoRischio;
                                                    cell.Border.Side = StiBorderSides.All;
                                                    cell.Border = new StiBorder(StiBorderSides.All,
                                                        Color.FromArgb(255, 127, 127, 127), 1d,
                                                        StiPenStyle.Solid, false, 4,
                                                        new StiSolidBrush(Color.Black), false);
                                                    cell.Margins = new StiMargins(5f, 5f, 2f, 2f);
                                                    cell.CanGrow = true;
                                                    cell.WordWrap = true;
                                                    cell.VertAlignment = StiVertAlignment.Center;
                                                    cell.HorAlignment = StiTextHorAlignment.Left;
                                                    // Colour of the highest grade kept for this risk
                                                    // across the role itself and every path through its
                                                    // activities.
                                                    cell.Brush =
                                                        new StiSolidBrush(Color.FromArgb(255,
                                                            rischio.BackgroundColor.R,
                                                            rischio.BackgroundColor.G,
                                                            rischio.BackgroundColor.B));

                                                    count++;

                                                    cell = rischi.Components[count] as StiTableCell;
                                                    // Origin lines build up over the role itself, its
                                                    // activities, and their equipment, vehicles,
                                                    // workplaces and products, in the order
                                                    // EsportaMansioni visited them.
                                                    cell.Text.Value =
                                                        $"{rischio.Provenienza}\r\n{rischio.Note}";
                                                    cell.Border.Side = StiBorderSides.All;
                                                    cell.Border = new StiBorder(StiBorderSides.All,
                                                        Color.FromArgb(255, 127, 127, 127), 1d,
                                                        StiPenStyle.Solid, false, 4,
                                                        new StiSolidBrush(Color.Black), false);
                                                    cell.Margins = new StiMargins(5f, 5f, 2f, 2f);
                                                    cell.CanGrow = true;
                                                    cell.WordWrap = true;
                                                    cell.VertAlignment = StiVertAlignment.Center;
                                                    cell.HorAlignment = StiTextHorAlignment.Left;

                                                    count++;
                                                }
                                            }

                                            #endregion

                                            #region incarichi

                                            // Assignments appear only in role reports. They are
                                            // not merged by id, so one assignment linked twice to
                                            // a role gives two rows.
                                            if (EstraiIncarichi)
                                            {
                                                if (mansione.LstIncarichi.Count > 0)
                                                {
                                                    AggiungiTitoloETesto(myPage,
                                                        $"Incarichi legati alla mansione: {mansione.Descrizione}",
                                                        mansione.Note, 10f);

                                                    DataTable dtInc = new DataTable();
                                                    // tblIncData plus the role index. This prefix is
                                                    // never used in activity reports.
                                                    dtInc.TableName = $"tblIncData{contaTabelle}";
                                                    dtInc.Columns.Add(new DataColumn("NOME"));
                                                    dtInc.Columns.Add(new DataColumn("DESCRIZIONE"));
                                                    dtInc.Columns.Add(new DataColumn("NOTE"));
                                                    foreach (
                                                        IncarichiReportHelper
                                                            incarico in mansione.LstIncarichi)
                                                    {
                                                        var row = dtInc.NewRow();
                                                        row["NOME"] = incarico.Nome;
                                                        row["DESCRIZIONE"] = incarico.Descrizione;
                                                        row["NOTE"] = incarico.Note;
                                                        dtInc.Rows.Add(row);
                                                    }
                                                    report.RegData(dtInc);
                                                    report.Dictionary.Synchronize();

                                                    AggiungiTabella(myPage,
                                                        dtInc);
                                                }
                                            }

                                            #endregion

                                            #region corsi

                                            // Role courses merge those linked to the role, to DPIs
                                            // of its risks, and to equipment, vehicles, workplaces
                                            // and products of its activities, one row per course
                                            // id.
                                            if (EstraiCorsi)
                                            {
                                                if (mansione.LstCorsi.Count > 0)
                                                {
                                                    // As with assignments, the role's note is repeated
                                                    // as the second row under the course heading.
                                                    AggiungiTitoloETesto(myPage,
                                                        $"Corsi legati alla mansione: {mansione.Descrizione}",
                                                        mansione.Note, 10f);

                                                    DataTable dtCorsi = new DataTable();
                                                    dtCorsi.TableName = $"tblCorsiMansData{contaTabelle}";
                                                    dtCorsi.Columns.Add(new DataColumn("NOME"));
                                                    dtCorsi.Columns.Add(new DataColumn("DESCRIZIONE"));
                                                    dtCorsi.Columns.Add(new DataColumn("TIPO"));
                                                    dtCorsi.Columns.Add(new DataColumn("PERIODICITA"));
                                                    dtCorsi.Columns.Add(new DataColumn("PROVENIENZA"));
                                                    foreach (CorsiReportHelper corso in mansione.LstCorsi)
                                                    {
                                                        var row = dtCorsi.NewRow();
                                                        row["NOME"] = corso.Nome;
                                                        row["DESCRIZIONE"] = corso.Descrizione;
                                                        row["TIPO"] = corso.Tipo;
                                                        row["PERIODICITA"] = corso.Periodicita;
                                                        row["PROVENIENZA"] = corso.Provenienza;
                                                        dtCorsi.Rows.Add(row);
                                                    }
                                                    report.RegData(dtCorsi);
                                                    report.Dictionary.Synchronize();

                                                    AggiungiTabella(myPage,
                                                        dtCorsi);
                                                }
                                            }

                                            #endregion

                                            #region Competenze

                                            // Role competences combine those linked to the role
                                            // and those of its activities, merged by competence
                                            // id.
                                            if (EstraiCompetenze)
                                            {
                                                if (mansione.LstCompetenze.Count > 0)
                                                {
                                                    AggiungiTitoloETesto(myPage,
                                                        $"Competenze necessarie per la mansione: {mansione.Descrizione}",
                                                        null, 10f);

                                                    DataTable dtComp = new DataTable();
                                                    // Same competence prefix as in the activity branch,
                                                    // made unique within this report by the role index.
                                                    dtComp.TableName = $"tblCompMans{contaTabelle}";
                                                    dtComp.Columns.Add(new DataColumn("NOME"));
                                                    dtComp.Columns.Add(new DataColumn("DESCRIZIONE"));
                                                    dtComp.Columns.Add(new DataColumn("PROVENIENZA"));
                                                    foreach (
                                                        CompetenzeReportHelper
                                                            comp in mansione.LstCompetenze)
                                                    {
                                                        var row = dtComp.NewRow();
                                                        row["NOME"] = comp.Nome;
                                                        row["DESCRIZIONE"] = comp.Descrizione;
                                                        row["PROVENIENZA"] = comp.Provenienza;
                                                        dtComp.Rows.Add(row);
                                                    }
                                                    report.RegData(dtComp);
                                                    report.Dictionary.Synchronize();
                                                    AggiungiTabella(myPage,
                                                        dtComp);
                                                }
                                            }

                                            #endregion

                                            #region Attrezzature

                                            // Equipment reached through any of the role's
                                            // activities, merged by equipment id within the role.
                                            if (EstraiAttrezzature)
                                            {
                                                if (mansione.LstAttrezzature.Count > 0)
                                                {
                                                    AggiungiTitoloETesto(myPage,
                                                        "Attrezzature legate alla mansione",
                                                        null, 10f);

                                                    DataTable dtAttrezzature = new DataTable();
                                                    dtAttrezzature.TableName = $"tblAttrData{contaTabelle}";
                                                    dtAttrezzature.Columns.Add(new DataColumn("DESCRIZIONE"));
                                                    dtAttrezzature.Columns.Add(new DataColumn("NOTE"));
                                                    dtAttrezzature.Columns.Add(new DataColumn("PROVENIENZA"));
                                                    foreach (
                                                        AttrezzatureReportHelper attrezz in
                                                            mansione.LstAttrezzature)
                                                    {
                                                        var row = dtAttrezzature.NewRow();
                                                        row["DESCRIZIONE"] = attrezz.Descrizione;
                                                        row["NOTE"] = attrezz.Note;
                                                        row["PROVENIENZA"] = attrezz.Provenienza;
                                                        dtAttrezzature.Rows.Add(row);
                                                    }
                                                    report.RegData(dtAttrezzature);
                                                    report.Dictionary.Synchronize();

                                                    AggiungiTabella(myPage,
                                                        dtAttrezzature);
                                                }
                                            }

                                            #endregion

                                            #region Mezzi

                                            // Vehicles reached through the role's activities,
                                            // merged by vehicle id.
                                            if (EstraiMezzi)
                                            {
                                                if (mansione.LstMezzi.Count > 0)
                                                {
                                                    AggiungiTitoloETesto(myPage,
                                                        "Mezzi legati alla mansione",
                                                        null, 10f);

                                                    DataTable dtMezzi = new DataTable();
                                                    dtMezzi.TableName = $"tblMezziData{contaTabelle}";
                                                    dtMezzi.Columns.Add(new DataColumn("DESCRIZIONE"));
                                                    dtMezzi.Columns.Add(new DataColumn("NOTE"));
                                                    dtMezzi.Columns.Add(new DataColumn("PROVENIENZA"));
                                                    foreach (MezziReportHelper mezzo in mansione.LstMezzi)
                                                    {
                                                        var row = dtMezzi.NewRow();
                                                        row["DESCRIZIONE"] = mezzo.Descrizione;
                                                        row["NOTE"] = mezzo.Note;
                                                        row["PROVENIENZA"] = mezzo.Provenienza;
                                                        dtMezzi.Rows.Add(row);
                                                    }
                                                    report.RegData(dtMezzi);
                                                    report.Dictionary.Synchronize();

                                                    AggiungiTabella(myPage,
                                                        dtMezzi);
                                                }
                                            }

                                            #endregion

                                            #region Luoghi di lavoro

                                            // Workplaces reached through the role's activities,
                                            // merged by workplace id.
                                            if (EstraiLuoghiLavoro)
                                            {
                                                if (mansione.LstLuoghiLavoro.Count > 0)
                                                {
                                                    AggiungiTitoloETesto(myPage,
                                                        "Luoghi di lavoro legati alla mansione",
                                                        null, 10f);

                                                    DataTable dtLuoghiLav = new DataTable();
                                                    dtLuoghiLav.TableName = $"tblLuoghiLavoro{contaTabelle}";
                                                    dtLuoghiLav.Columns.Add(new DataColumn("DESCRIZIONE"));
                                                    dtLuoghiLav.Columns.Add(new DataColumn("NOTE"));
                                                    dtLuoghiLav.Columns.Add(new DataColumn("PROVENIENZA"));
                                                    foreach (
                                                        LuoghiLavoroReportHelper luogo in
                                                            mansione.LstLuoghiLavoro)
                                                    {
                                                        var row = dtLuoghiLav.NewRow();
                                                        row["DESCRIZIONE"] = luogo.Descrizione;
                                                        row["NOTE"] = luogo.Note;
                                                        row["PROVENIENZA"] = luogo.Provenienza;
                                                        dtLuoghiLav.Rows.Add(row);
                                                    }
                                                    report.RegData(dtLuoghiLav);
                                                    report.Dictionary.Synchronize();

                                                    AggiungiTabella(myPage,
                                                        dtLuoghiLav);
                                                }
                                            }

                                            #endregion

                                            #region Prodotti chimici

                                            // Chemical products reached through the role's
                                            // activities, merged by product id.
                                            if (EstraiProdottiChimici)
                                            {
                                                if (mansione.LstProdottiChimici.Count > 0)
                                                {
                                                    AggiungiTitoloETesto(myPage,
                                                        "Prodotti chimici legati alla mansione",
                                                        null, 10f);

                                                    DataTable dtProdChimici = new DataTable();
                                                    dtProdChimici.TableName = $"tblProdottiChimici{contaTabelle}";
                                                    dtProdChimici.Columns.Add(new DataColumn("DESCRIZIONE"));
                                                    dtProdChimici.Columns.Add(new DataColumn("NOTE"));
                                                    dtProdChimici.Columns.Add(new DataColumn("PROVENIENZA"));
                                                    foreach (
                                                        ProdottiChimiciReportHelper prod in
                                                            mansione.LstProdottiChimici)
                                                    {
                                                        var row = dtProdChimici.NewRow();
                                                        row["DESCRIZIONE"] = prod.Descrizione;
                                                        row["NOTE"] = prod.Note;
                                                        row["PROVENIENZA"] = prod.Provenienza;
                                                        dtProdChimici.Rows.Add(row);
                                                    }
                                                    report.RegData(dtProdChimici);
                                                    report.Dictionary.Synchronize();

                                                    AggiungiTabella(myPage,
                                                        dtProdChimici);
                                                }
                                            }

                                            #endregion

                                            #region Procedure

                                            // Procedures reached through the role's activities,
                                            // merged by procedure id.
                                            if (EstraiProcedure)
                                            {
                                                if (mansione.LstProcedure.Count > 0)
                                                {
                                                    AggiungiTitoloETesto(myPage,
                                                        "Procedure legate alla mansione",
                                                        null, 10f);

                                                    DataTable dtProcedure = new DataTable();
                                                    dtProcedure.TableName = $"tblProcedure{contaTabelle}";
                                                    dtProcedure.Columns.Add(new DataColumn("NOME"));
                                                    dtProcedure.Columns.Add(new DataColumn("DESCRIZIONE"));
                                                    dtProcedure.Columns.Add(new DataColumn("PROVENIENZA"));
                                                    foreach (
                                                        ProcedureHelperClass procedura in
                                                            mansione.LstProcedure)
                                                    {
                                                        var row = dtProcedure.NewRow();
                                                        row["NOME"] = procedura.Nome;
                                                        row["DESCRIZIONE"] = procedura.Descrizione;
                                                        row["PROVENIENZA"] = procedura.Provenienza;
                                                        dtProcedure.Rows.Add(row);
                                                    }
                                                    report.RegData(dtProcedure);
                                                    report.Dictionary.Synchronize();

                                                    AggiungiTabella(myPage,
                                                        dtProcedure);
                                                }
                                            }

                                            #endregion

                                            #region DPI

                                            // DPI rows come from GetDPIRischio, called once for
                                            // each risk the first time it is met in the role.
                                            if (EstraiDPI)
                                            {
                                                if (mansione.LstDPI.Count > 0)
                                                {
                                                    AggiungiTitoloETesto(myPage,
                                                        "DPI legati alla mansione",
                                                        null, 10f);

                                                    DataTable dtDPI = new DataTable();
                                                    // tblDPI plus the role index. DPI tables exist only
                                                    // in role reports.
                                                    dtDPI.TableName = $"tblDPI{contaTabelle}";
                                                    dtDPI.Columns.Add(new DataColumn("NOME"));
                                                    dtDPI.Columns.Add(new DataColumn("PROVENIENZA"));
                                                    foreach (
                                                        DPIReportHelper dpi in
                                                            mansione.LstDPI)
                                                    {
                                                        var row = dtDPI.NewRow();
                                                        // The NOME column is filled from the helper's
                                                        // Descrizione, the only descriptive field
                                                        // GetDPIRischio sets.
                                                        row["NOME"] = dpi.Descrizione;
                                                        row["PROVENIENZA"] = dpi.Provenienza;
                                                        dtDPI.Rows.Add(row);
                                                    }
                                                    report.RegData(dtDPI);
                                                    report.Dictionary.Synchronize();

                                                    AggiungiTabella(myPage,
                                                        dtDPI);
                                                }
                                            }

                                            #endregion
                                            // One index per role. It advances even when the role
                                            // produced no table.
                                            contaTabelle++;
                                        }

                                        // One Compile for the whole role document, after every
                                        // title and table is in place.
                                        report.Compile();
                                        report["dataCreazione"] = DateTime.Now.ToShortDateString();
                                        // Same lookup through the same context as in the activity
                                        // branch, with the same outcome when no document matches.
                                        var docRischio =
                                            db.DocumentoValutazioneRischio.FirstOrDefault(
                                                x => x.id == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente);
                                        report["docValutazioneRischio"] = $"{docRischio.Nome} valido dal {docRischio.InizioValidita.ToShortDateString()} al {docRischio.FineValidita.ToShortDateString()}";
                                    }
                                    else
                                    {
                                        // Role data mode. It builds the same nine lists as the
                                        // activity data mode, and here the assignment list is
                                        // filled too.
                                        List<ReportDatiMansioni_Rischi> lstDatiRischi = new List<ReportDatiMansioni_Rischi>();
                                        List<ReportDatiMansioni_Competenze> lstDatiCompetenze = new List<ReportDatiMansioni_Competenze>();
                                        List<ReportDatiMansioni_Corsi> lstDatiCorsi = new List<ReportDatiMansioni_Corsi>();
                                        List<ReportDatiMansioni_Incarichi> lstDatiIncarichi = new List<ReportDatiMansioni_Incarichi>();
                                        List<ReportDatiMansioni_Attrezzature> lstDatiAttrezzature = new List<ReportDatiMansioni_Attrezzature>();
                                        List<ReportDatiMansioni_Mezzi> lstDatiMezzi = new List<ReportDatiMansioni_Mezzi>();
                                        List<ReportDatiMansioni_LuoghiLavoro> lstDatiLuoghiLavoro = new List<ReportDatiMansioni_LuoghiLavoro>();
                                        List<ReportDatiMansioni_ProdottiChimici> lstDatiProdottiChimici = new List<ReportDatiMansioni_ProdottiChimici>();
                                        List<ReportDatiMansioni_Procedure> lstDatiProcedure = new List<ReportDatiMansioni_Procedure>();

                                        // The role data lists take every section from the role
                                        // itself, as the role document report does.
                                        foreach (var mansione in mansioni)
                                        {
                                            foreach (RischiReportHelper rischio in mansione.LstRischi)
                                            {
                                                // Risk records get the role description and an
                                                // activity set explicitly to empty. The other record
                                                // kinds set only Mansione.
                                                var data = (ReportDatiMansioni_Rischi)new ReportDatiMansioni_Rischi().CopyFrom(rischio);
                                                data.Mansione = mansione.Descrizione;
                                                data.Attivita = string.Empty;
                                                lstDatiRischi.Add(data);
                                            }
                                            foreach (CompetenzeReportHelper comp in mansione.LstCompetenze)
                                            {
                                                var data = (ReportDatiMansioni_Competenze)new ReportDatiMansioni_Competenze().CopyFrom(comp);
                                                data.Mansione = mansione.Descrizione;
                                                lstDatiCompetenze.Add(data);
                                            }
                                            foreach (CorsiReportHelper corso in mansione.LstCorsi)
                                            {
                                                var data = (ReportDatiMansioni_Corsi)new ReportDatiMansioni_Corsi().CopyFrom(corso);
                                                data.Mansione = mansione.Descrizione;
                                                lstDatiCorsi.Add(data);
                                            }
                                            // Assignments, left empty in the activity data mode,
                                            // are filled here from each role's own list.
                                            foreach (IncarichiReportHelper incar in mansione.LstIncarichi)
                                            {
                                                var data = (ReportDatiMansioni_Incarichi)new ReportDatiMansioni_Incarichi().CopyFrom(incar);
                                                data.Mansione = mansione.Descrizione;
                                                lstDatiIncarichi.Add(data);
                                            }
                                            foreach (AttrezzatureReportHelper attrezz in mansione.LstAttrezzature)
                                            {
                                                var data = (ReportDatiMansioni_Attrezzature)new ReportDatiMansioni_Attrezzature().CopyFrom(attrezz);
                                                data.Mansione = mansione.Descrizione;
                                                lstDatiAttrezzature.Add(data);
                                            }
                                            foreach (MezziReportHelper mezzo in mansione.LstMezzi)
                                            {
                                                var data = (ReportDatiMansioni_Mezzi)new ReportDatiMansioni_Mezzi().CopyFrom(mezzo);
                                                data.Mansione = mansione.Descrizione;
                                                lstDatiMezzi.Add(data);
                                            }

                                            foreach (LuoghiLavoroReportHelper luogo in mansione.LstLuoghiLavoro)
                                            {
                                                var data = (ReportDatiMansioni_LuoghiLavoro)new ReportDatiMansioni_LuoghiLavoro().CopyFrom(luogo);
                                                data.Mansione = mansione.Descrizione;
                                                lstDatiLuoghiLavoro.Add(data);
                                            }

                                            foreach (ProdottiChimiciReportHelper prodotto in mansione.LstProdottiChimici)
                                            {
                                                var data = (ReportDatiMansioni_ProdottiChimici)new ReportDatiMansioni_ProdottiChimici().CopyFrom(prodotto);
                                                data.Mansione = mansione.Descrizione;
                                                lstDatiProdottiChimici.Add(data);
                                            }

                                            foreach (ProcedureHelperClass procedura in mansione.LstProcedure)
                                            {
                                                var data = (ReportDatiMansioni_Procedure)new ReportDatiMansioni_Procedure().CopyFrom(procedura);
                                                data.Mansione = mansione.Descrizione;
                                                lstDatiProcedure.Add(data);
                                            }
                                        }

                                        // Data template for roles. The registration names below
                                        // are identical to those used by the activity data mode.
                                        string path = basePath + @"\Resources\Report\ReportMansioniDati.mrt";
                                        report.Load(path);
                                        StiLocalization.Load(basePath + @"\Resources\Report\it.xml");
                                        report.Compile();
                                        report["dataCreazione"] = DateTime.Now.ToShortDateString();
                                        var docRischio =
                                            db.DocumentoValutazioneRischio.FirstOrDefault(
                                                x => x.id == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente);
                                        report["docValutazioneRischio"] = $"{docRischio.Nome} valido dal {docRischio.InizioValidita.ToShortDateString()} al {docRischio.FineValidita.ToShortDateString()}";

                                        // Registered after Compile, in the same order as in the
                                        // activity data mode.
                                        report.RegBusinessObject("LstDatiRischi", lstDatiRischi);
                                        report.RegBusinessObject("LstDatiCompetenze", lstDatiCompetenze);
                                        report.RegBusinessObject("LstDatiCorsi", lstDatiCorsi);
                                        report.RegBusinessObject("LstDatiIncarichi", lstDatiIncarichi);
                                        report.RegBusinessObject("LstDatiAttrezzature", lstDatiAttrezzature);
                                        report.RegBusinessObject("LstDatiMezzi", lstDatiMezzi);
                                        report.RegBusinessObject("LstDatiLuoghiLavoro", lstDatiLuoghiLavoro);
                                        report.RegBusinessObject("LstDatiProcedure", lstDatiProcedure);
                                        report.RegBusinessObject("LstDatiProdottiChimici", lstDatiProdottiChimici);

                                    }
                                }
                                #endregion
                            }
                            catch (Exception e)
                            {
                                // Errors from both blocks end here. A failure in the role block
                                // after the activity block succeeded still leaves reportAttivita
                                // set, so it is shown.
                                HandleError(this, "Errore generazione report", e);
                            }
                        }, DispatcherPriority.Background);
                // Cleared before the viewers open. The code after the await runs on the thread
                // that started the command.
                IsBusy = false;
                // reportAttivita is non-null only when both modes were on and the role block
                // reached its swap.
                if (reportAttivita != null)
                    reportAttivita.ShowWithWpf();
                // Opens the role report when roles were exported, otherwise the activity report.
                // With neither mode on, it opens the empty StiReport created before the await.
                report.ShowWithWpf();
            }
            catch (Exception ex)
            {
                // Catches failures outside the queued work, such as those raised while opening the
                // viewers.
                HandleError(this, "Errore generazione report", ex);
            }
        }

        /// <summary>
        /// Appends a title block to the page: a header band plus a one-column table with no
        /// borders, with the title in bold and optional text below it in regular Arial 8. All names
        /// use the current numHeader, for example HeaderBand3, tblTitolo3, cellTitolo3 and
        /// cellTesto3, and the counter then moves to 4.
        /// </summary>
        private void AggiungiTitoloETesto(StiPage page, string titolo, string testo = null, float fontSize = 10f)
        {
            // The band is added to the page with no content. The title table below is added to the
            // page directly, not into the band's components.
            StiHeaderBand header = new StiHeaderBand();
            header.CanGrow = true;
            header.Name = $"HeaderBand{numHeader}";
            page.Components.Add(header);

            StiTable tbl = new StiTable();
            tbl.Name = $"tblTitolo{numHeader}";
            tbl.ColumnCount = 1;
            // A null text gives one row. Any non-null text, even an empty one, gives a second row.
            if (testo == null)
                tbl.RowCount = 1;
            else
                tbl.RowCount = 2;
            tbl.HeaderRowsCount = 0;
            tbl.FooterRowsCount = 0;
            tbl.Width = page.Width;
            // The table itself has no border sides, and each cell below also uses
            // StiBorderSides.None, so the title block prints without lines.
            tbl.Border = new StiBorder(StiBorderSides.None,
                Color.FromArgb(255, 127, 127, 127), 1d,
                StiPenStyle.Solid, false, 4,
                new StiSolidBrush(Color.Black), false);

            page.Components.Add(tbl);
            // Created after RowCount is fixed, so with one column Components holds one cell per
            // row: index 0 is the title and index 1 the text.
            tbl.CreateCell();
            tbl.TableStyle = (StiTableStyle)12;

            StiTableCell cell = tbl.Components[0] as StiTableCell;
            cell.Text.Value = titolo;
            cell.Name = $"cellTitolo{numHeader}";
            cell.Border = new StiBorder(StiBorderSides.None,
                Color.FromArgb(255, 127, 127, 127), 1d,
                StiPenStyle.Solid, false, 4,
                new StiSolidBrush(Color.Black), false);
            cell.Margins = new StiMargins(0f, 0f, 5f, 0f);
            cell.CanGrow = true;
            cell.WordWrap = true;
            cell.VertAlignment = StiVertAlignment.Center;
            cell.HorAlignment = StiTextHorAlignment.Left;
            // Title size comes from fontSize, and every caller in this class passes 10. The
            // optional text is always size 8.
            cell.Font = new Font("Arial", fontSize, FontStyle.Bold);
            cell.TextBrush =
                new StiSolidBrush(Color.Black);

            if (testo != null)
            {
                cell = tbl.Components[1] as StiTableCell;
                cell.Text.Value = testo;
                cell.Name = $"cellTesto{numHeader}";
                cell.Border = new StiBorder(StiBorderSides.None,
                    Color.FromArgb(255, 127, 127, 127), 1d,
                    StiPenStyle.Solid, false, 4,
                    new StiSolidBrush(Color.Black), false);
                cell.Margins = new StiMargins(0f, 0f, 5f, 0f);
                cell.CanGrow = true;
                cell.WordWrap = true;
                cell.VertAlignment = StiVertAlignment.Center;
                cell.HorAlignment = StiTextHorAlignment.Left;
                cell.Font = new Font("Arial", 8, FontStyle.Regular);
                cell.TextBrush =
                    new StiSolidBrush(Color.Black);
            }
            // Advanced only at the end. An exception before this point propagates to
            // GeneraReport's catch with the counter unchanged.
            numHeader++;
        }

        /// <summary>
        /// Appends a table bound to a registered DataTable. It has one header row with the column
        /// captions and one data row whose cells hold field expressions naming the data source.
        /// Only dt's name and columns are read here, not its rows, so the DataTable must already be
        /// registered under dt.TableName, as GeneraReport does before each call.
        /// </summary>
        private void AggiungiTabella(StiPage page, DataTable dt)
        {
            try
            {
                StiTable tbl = new StiTable();
                tbl.Name = $"TBL{numTabella}";
                // One table column per DataTable column. With three columns, CreateCell yields six
                // cells: 0 to 2 for the header and 3 to 5 for the fields.
                tbl.ColumnCount = dt.Columns.Count;
                tbl.RowCount = 2;
                tbl.HeaderRowsCount = 1;
                tbl.FooterRowsCount = 0;
                tbl.Width = page.Width;
                tbl.Height = page.GridSize*12;
                // Binds the table to the data source named like the DataTable, for example
                // tblMezziData2, so the field row draws its values from the rows registered under
                // that name.
                tbl.DataSourceName = dt.TableName;
                page.Components.Add(tbl);
                tbl.CreateCell();
                tbl.TableStyle = (StiTableStyle)12;
                // colName indexes the header cell and indCol the matching field cell, which starts
                // at Columns.Count. Both advance together, so column k uses cells k and Count + k.
                int colName = 0;
                int indCol = dt.Columns.Count;
                foreach (DataColumn col in dt.Columns)
                {
                    #region setup header

                    StiTableCell cell =
                        tbl.Components[colName] as StiTableCell;
                    // Caption defaults to the column name when none is set, and underscores become
                    // spaces. The names used by GeneraReport have no underscores, so headers print
                    // as the names themselves.
                    cell.Text.Value = col.Caption.Replace("_", " ");
                    cell.HorAlignment = StiTextHorAlignment.Center;
                    cell.VertAlignment = StiVertAlignment.Center;
                    cell.Border = new StiBorder(StiBorderSides.All,
                        Color.FromArgb(255, 127, 127, 127), 1d,
                        StiPenStyle.Solid, false, 4,
                        new StiSolidBrush(Color.Black), false);
                    cell.Brush = new StiSolidBrush(Color.FromArgb(255, 216, 216,
                        216));
                    cell.Font = new Font("Arial", 9,
                        FontStyle.Bold);
                    cell.Border.Side = StiBorderSides.All;
                    cell.Margins = new StiMargins(2f, 2f, 2f, 2f);
                    cell.TextBrush =
                        new StiSolidBrush(Color.FromArgb(255, 0, 0, 0));
                    cell.CanGrow = true;
                    cell.WordWrap = true;

                    #endregion

                    #region setup fields

                    cell = tbl.Components[indCol] as StiTableCell;

                    // Builds a field expression in braces, for example {tblMezziData2.DESCRIZIONE}
                    // for a plain column name. The tripled braces in the interpolated string
                    // produce one literal brace on each side.
                    string data =
                        $"{{{dt.TableName}.{StiCodeDomSerializator.ReplaceSymbols(col.ColumnName)}}}";
                    cell.Text.Value = data;
                    // Field cell name joins caption, table number and cell index. In table 4 with
                    // two columns, the second field cell is named NOTE43.
                    cell.Name = $"{col.Caption}{numTabella}{indCol}";
                    cell.Border.Side = StiBorderSides.All;
                    cell.Border = new StiBorder(StiBorderSides.All,
                        Color.FromArgb(255, 127, 127, 127), 1d,
                        StiPenStyle.Solid, false, 4,
                        new StiSolidBrush(Color.Black), false);
                    cell.Margins = new StiMargins(5f, 5f, 2f, 2f);
                    cell.CanGrow = true;
                    cell.WordWrap = true;
                    cell.VertAlignment = StiVertAlignment.Center;
                    cell.HorAlignment = StiTextHorAlignment.Left;

                    #endregion

                    colName++;
                    indCol++;
                }

                // Advanced once the columns are set up. If an exception is caught below, the
                // counter stays the same and the table already added to the page remains there.
                numTabella++;
            }
            catch (Exception e)
            {
                // Errors are reported and not rethrown, so GeneraReport goes on with the next
                // section.
                HandleError(this, "Errore aggiunta tabella", e);
            }
        }

        /// <summary>
        /// Merges the DPIs of one risk, and the courses linked to those DPIs, into dictionaries
        /// owned by the caller, which later copies them into the role's lists. Example: risk A with
        /// DPIs 7 and 9, then risk B with DPI 7, leaves DPI 7 with origin 'Rischio A' followed by
        /// 'Rischio B' on a new line, and DPI 9 with 'Rischio A' only.
        /// </summary>
        private void GetDPIRischio(rischi rischio,
            Dictionary<int, DPIReportHelper> dictDPI,
            Dictionary<int, CorsiReportHelper> dictCorsi)
        {
            DPIReportHelper dpiRischio;
            CorsiReportHelper corsiDPIHelper;

            foreach (rischi_elenco_dpi dpi in rischio.LstDPI)
            {
                // dpi.dpi is the DPI key. A DPI already met through another risk gets a new origin
                // line instead of a second entry.
                if (!dictDPI.ContainsKey(dpi.dpi))
                {
                    dpiRischio = new DPIReportHelper()
                    {
                        Descrizione = dpi.DettaglioDPI.descrizione,
                        Provenienza = $"Rischio {rischio.nome}"
                    };
                    dictDPI.Add(dpi.dpi, dpiRischio);
                }
                else
                {
                    dpiRischio = dictDPI[dpi.dpi];
                    dpiRischio.Provenienza = $"{dpiRischio.Provenienza}\r\nRischio {rischio.nome}";
                }

                // DPI courses take their periodicity from the link row's periodicita through
                // ToString, not from the course's year, month and day fields used elsewhere. The
                // two kinds of course therefore print their periodicity differently.
                foreach (dpi_elenco_corsi corsoDpi in dpi.DettaglioDPI.CorsiAssociati)
                {
                    // Course keys here are FK_Corso values, as in every other caller that fills
                    // the same dictionary.
                    if (!dictCorsi.ContainsKey(corsoDpi.FK_Corso))
                    {
                        corsiDPIHelper = new CorsiReportHelper()
                        {
                            Nome = corsoDpi.Corso.nome,
                            Descrizione = corsoDpi.Corso.descrizione,
                            Periodicita = corsoDpi.periodicita.ToString(),
                            Tipo = corsoDpi.Corso.TipoCorso.descrizione,
                            Provenienza = $"Rischio {rischio.nome}"
                        };
                        dictCorsi.Add(corsoDpi.FK_Corso, corsiDPIHelper);
                    }
                    else
                    {
                        // Course already present, whether from another DPI or from a role path:
                        // only an origin line is added, and name, type and periodicity keep the
                        // values of the first occurrence.
                        corsiDPIHelper = dictCorsi[corsoDpi.FK_Corso];
                        corsiDPIHelper.Provenienza = $"{corsiDPIHelper.Provenienza}\r\nRischio {rischio.nome}";
                    }
                }
            }
        }

        /// <summary>
        /// Builds one MansioniReportHelper per selected role. Role-level competences, risks,
        /// courses and assignments are merged first. Then, for each linked activity, come its
        /// risks, competences, equipment, vehicles, workplaces, chemical products and procedures,
        /// with the risks and courses of each item. Errors are reported through HandleError, and
        /// the roles completed before the failure are returned.
        /// </summary>
        private List<MansioniReportHelper> EsportaMansioni()
        {
            List<MansioniReportHelper> lstRet = new List<MansioniReportHelper>();

            try
            {
                // Reads _lstMansioni directly, so the roles must already have been loaded through
                // LstMansioni. Selection comes from Selezionata on those cached entities.
                foreach (
                    mansioni mansione in
                        _lstMansioni.Where(x => x.Selezionata))
                {
                    MansioniReportHelper mansioneHelper = new MansioniReportHelper();
                    mansioneHelper.Descrizione = mansione.descrizione;
                    mansioneHelper.Note = mansione.note;

                    // Nine dictionaries, created anew for each role, so merging happens within a
                    // role only. A risk shared by two roles appears under both, each with its own
                    // grade and origins.
                    Dictionary<int, RischiReportHelper> dictRischi =
                        new Dictionary<int, RischiReportHelper>();
                    Dictionary<int, MezziReportHelper> dictMezziHelper =
                        new Dictionary<int, MezziReportHelper>();
                    Dictionary<int, AttrezzatureReportHelper> dictAttrezzatureHelper =
                        new Dictionary<int, AttrezzatureReportHelper>();
                    Dictionary<int, LuoghiLavoroReportHelper> dictLuoghiHelper =
                        new Dictionary<int, LuoghiLavoroReportHelper>();
                    Dictionary<int, CompetenzeReportHelper> dictCompetenzeHelper =
                        new Dictionary<int, CompetenzeReportHelper>();
                    Dictionary<int, CorsiReportHelper> dictCorsiHelper =
                        new Dictionary<int, CorsiReportHelper>();
                    Dictionary<int, ProdottiChimiciReportHelper> dictProdottiHelper =
                        new Dictionary<int, ProdottiChimiciReportHelper>();
                    Dictionary<int, ProcedureHelperClass> dictProcedureHelper =
                        new Dictionary<int, ProcedureHelperClass>();
                    Dictionary<int, DPIReportHelper> dictDPIHelper =
                        new Dictionary<int, DPIReportHelper>();

                    #region competenze

                    foreach (
                        mansioni_elenco_competenze comp_mans in
                            mansione.LstCompetenze)
                    {
                        // Keyed by the competence id, so the same competence reached through
                        // different link rows merges into one entry.
                        if (dictCompetenzeHelper.ContainsKey(comp_mans.competenza))
                        {
                            CompetenzeReportHelper competenzeHelper =
                                dictCompetenzeHelper[comp_mans.competenza];
                            // Only role competences have been added at this point, so a repeat
                            // finds an entry whose origin is already 'Mansione'. Assigning instead
                            // of appending keeps it a single line.
                            competenzeHelper.Provenienza = "Mansione";
                            dictCompetenzeHelper[comp_mans.competenza] = competenzeHelper;
                        }
                        else
                        {
                            CompetenzeReportHelper competenzeHelper = new CompetenzeReportHelper()
                            {
                                Descrizione = comp_mans.DettaglioCompetenza.descrizione,
                                Nome = comp_mans.DettaglioCompetenza.nome,
                                Provenienza = "Mansione"
                            };
                            dictCompetenzeHelper.Add(comp_mans.competenza, competenzeHelper);
                        }
                    }

                    #endregion

                    #region rischi

                    foreach (
                        mansioni_elenco_rischi ris_mans in
                            mansione.LstRischi)
                    {
                        // Role risks are merged before any activity path, so the first entry for a
                        // risk usually has origin 'Mansione' and carries the role link's note.
                        if (dictRischi.ContainsKey(ris_mans.DettaglioRischio.id))
                        {
                            RischiReportHelper rischioHelper =
                                dictRischi[ris_mans.DettaglioRischio.id];

                            // A grade's value is its probability value times its damage value. A
                            // later link replaces the kept grade only when strictly higher: kept
                            // 2×3=6, new 3×3=9 replaces it, while a new 3×2=6 does not, so ties
                            // keep the first seen.
                            if (
                                rischioHelper.ValoreGradoRischio <
                                ris_mans.GradoRischio.Probabilita.valore *
                                ris_mans.GradoRischio.Danno.valore)
                            {
                                rischioHelper.ValoreGradoRischio =
                                    ris_mans.GradoRischio.Probabilita.valore*
                                    ris_mans.GradoRischio.Danno.valore;
                                rischioHelper.GradoRischio =
                                    $"{ris_mans.GradoRischio.Descrizione} (prob. {ris_mans.GradoRischio.Probabilita.livello} / danno {ris_mans.GradoRischio.Danno.livello})";
                                rischioHelper.BackgroundColor =
                                    MediaColor.FromRgb(
                                        Convert.ToByte(ris_mans.GradoRischio.Color_R),
                                        Convert.ToByte(ris_mans.GradoRischio.Color_G),
                                        Convert.ToByte(ris_mans.GradoRischio.Color_B));
                                // For a repeated role risk, the origin line is added only when the
                                // grade was raised. The activity paths below add their line in
                                // every case.
                                rischioHelper.Provenienza += "\r\nMansione";
                            }

                            dictRischi[ris_mans.DettaglioRischio.id] = rischioHelper;
                        }
                        else
                        {
                            // DPIs and their courses are collected only when a risk is first met,
                            // so each risk's DPIs are visited once per role whatever the number of
                            // paths.
                            GetDPIRischio(ris_mans.DettaglioRischio, dictDPIHelper, dictCorsiHelper);

                            RischiReportHelper rischioHelper = new RischiReportHelper();
                            rischioHelper.Rischio = ris_mans.DettaglioRischio.nome;
                            rischioHelper.ValoreGradoRischio =
                                ris_mans.GradoRischio.Probabilita.valore*
                                ris_mans.GradoRischio.Danno.valore;
                            rischioHelper.GradoRischio =
                                $"{ris_mans.GradoRischio.Descrizione} (prob. {ris_mans.GradoRischio.Probabilita.livello} / danno {ris_mans.GradoRischio.Danno.livello})";
                            // Notes come only from role links and from equipment, vehicle,
                            // workplace and product links. Activity-level risks are created
                            // without one.
                            rischioHelper.Note = ris_mans.Note;
                            rischioHelper.Provenienza = "Mansione";
                            rischioHelper.BackgroundColor =
                                MediaColor.FromRgb(
                                    Convert.ToByte(ris_mans.GradoRischio.Color_R),
                                    Convert.ToByte(ris_mans.GradoRischio.Color_G),
                                    Convert.ToByte(ris_mans.GradoRischio.Color_B));
                            dictRischi.Add(ris_mans.DettaglioRischio.id, rischioHelper);
                        }
                    }

                    #endregion

                    #region corsi

                    // Role courses are merged after role risks, so a course already added through
                    // a DPI of a role risk gets 'Mansione' appended on a new line instead of a new
                    // entry.
                    foreach (
                        mansioni_elenco_corsi corso_mans in
                            mansione.LstCorsi)
                    {
                        if (dictCorsiHelper.ContainsKey(corso_mans.FK_Corso))
                        {
                            CorsiReportHelper corsiHelper = dictCorsiHelper[corso_mans.FK_Corso];
                            corsiHelper.Provenienza += "\r\nMansione";
                            dictCorsiHelper[corso_mans.FK_Corso] = corsiHelper;
                        }
                        else
                        {
                            CorsiReportHelper corsiHelper = new CorsiReportHelper();
                            corsiHelper.Descrizione = corso_mans.DettaglioCorso.descrizione;
                            corsiHelper.Nome = corso_mans.DettaglioCorso.nome;
                            // Periodicity text built from the course's three fields: years 1,
                            // months 6, days 0 give '1 anni 6 mesi 0 giorni'.
                            corsiHelper.Periodicita =
                                $"{corso_mans.DettaglioCorso.periodicitaAnni} anni {corso_mans.DettaglioCorso.PeriodicitaMesi} mesi {corso_mans.DettaglioCorso.PeriodicitaGiorni} giorni";
                            corsiHelper.Provenienza = "Mansione";
                            corsiHelper.Tipo = corso_mans.DettaglioCorso.TipoCorso.descrizione;
                            dictCorsiHelper.Add(corso_mans.FK_Corso, corsiHelper);
                        }
                    }

                    #endregion

                    #region incarichi

                    // Assignments go straight into the role helper's list, with no dictionary and
                    // no origin text.
                    foreach (
                        mansioni_elenco_incarichi incarico_mans in
                            mansione.LstIncarichi)
                    {
                        mansioneHelper.LstIncarichi.Add(
                            new IncarichiReportHelper()
                            {
                                Nome = incarico_mans.DettaglioIncarico.nome,
                                Descrizione = incarico_mans.DettaglioIncarico.descrizione,
                                Note = incarico_mans.DettaglioIncarico.note
                            });
                    }

                    #endregion

                    #region attivita

                    // Activities linked to the role are processed in link order, and each pass
                    // adds to the same role dictionaries, so later activities append to entries
                    // made by earlier ones.
                    foreach (
                        mansioni_elenco_attivita attivita in
                            mansione.LstAttivita)
                    {
                        #region rischi_attivita

                        // Activity risks read the grade from DettaglioGradoRischio, where role
                        // links use GradoRischio. The merge rule is the same.
                        foreach (
                            attivita_elenco_rischi ris_attivita in
                                attivita.DettaglioAttivita.LstRischi)
                        {
                            if (dictRischi.ContainsKey(ris_attivita.DettaglioRischio.id))
                            {
                                RischiReportHelper rischioHelper =
                                    dictRischi[ris_attivita.DettaglioRischio.id];

                                if (
                                    rischioHelper.ValoreGradoRischio <
                                    ris_attivita.DettaglioGradoRischio.Probabilita.valore*
                                    ris_attivita.DettaglioGradoRischio.Danno.valore)
                                {
                                    rischioHelper.ValoreGradoRischio =
                                        ris_attivita.DettaglioGradoRischio.Probabilita.valore*
                                        ris_attivita.DettaglioGradoRischio.Danno.valore;
                                    rischioHelper.GradoRischio =
                                        $"{ris_attivita.DettaglioGradoRischio.Descrizione} (prob. {ris_attivita.DettaglioGradoRischio.Probabilita.livello} / danno {ris_attivita.DettaglioGradoRischio.Danno.livello})";
                                    rischioHelper.BackgroundColor =
                                        MediaColor.FromRgb(
                                            Convert.ToByte(
                                                ris_attivita.DettaglioGradoRischio.Color_R),
                                            Convert.ToByte(
                                                ris_attivita.DettaglioGradoRischio.Color_G),
                                            Convert.ToByte(
                                                ris_attivita.DettaglioGradoRischio.Color_B));
                                }

                                // Added whether or not the grade changed, with a trailing space
                                // after the description, just as when the entry is created below.
                                rischioHelper.Provenienza +=
                                    $"\r\nAttività {attivita.DettaglioAttivita.descrizione} ";

                                dictRischi[ris_attivita.DettaglioRischio.id] = rischioHelper;
                            }
                            else
                            {
                                GetDPIRischio(ris_attivita.DettaglioRischio, dictDPIHelper, dictCorsiHelper);

                                RischiReportHelper rischioHelper = new RischiReportHelper();
                                rischioHelper.Rischio = ris_attivita.DettaglioRischio.nome;
                                rischioHelper.ValoreGradoRischio =
                                    ris_attivita.DettaglioGradoRischio.Probabilita.valore*
                                    ris_attivita.DettaglioGradoRischio.Danno.valore;
                                rischioHelper.GradoRischio =
                                    $"{ris_attivita.DettaglioGradoRischio.Descrizione} (prob. {ris_attivita.DettaglioGradoRischio.Probabilita.livello} / danno {ris_attivita.DettaglioGradoRischio.Danno.livello})";
                                rischioHelper.Provenienza =
                                    $"Attività {attivita.DettaglioAttivita.descrizione} ";
                                rischioHelper.BackgroundColor =
                                    MediaColor.FromRgb(
                                        Convert.ToByte(
                                            ris_attivita.DettaglioGradoRischio.Color_R),
                                        Convert.ToByte(
                                            ris_attivita.DettaglioGradoRischio.Color_G),
                                        Convert.ToByte(
                                            ris_attivita.DettaglioGradoRischio.Color_B));

                                dictRischi.Add(ris_attivita.DettaglioRischio.id, rischioHelper);
                            }
                        }

                        #endregion

                        // Created after the activity's risks are merged and before its other
                        // items. Only Descrizione and Note are set, and the helper is added to the
                        // role at the end of this pass.
                        AttivitaHelperClass attivitaHelper = new AttivitaHelperClass();
                        attivitaHelper.Descrizione = attivita.DettaglioAttivita.descrizione;
                        attivitaHelper.Note = attivita.DettaglioAttivita.note;

                        #region competenze_attivita

                        foreach (
                            attivita_elenco_competenze comp_attivita in
                                attivita.DettaglioAttivita.LstCompetenze)
                        {
                            if (dictCompetenzeHelper.ContainsKey(comp_attivita.competenza))
                            {
                                CompetenzeReportHelper competenzeHelper =
                                    dictCompetenzeHelper[comp_attivita.competenza];
                                // Competence origins use 'Attività: ' with a colon, unlike the
                                // other item kinds, which use 'Attività ' without one.
                                competenzeHelper.Provenienza +=
                                    $"\r\nAttività: {attivita.DettaglioAttivita.descrizione}";
                                dictCompetenzeHelper[comp_attivita.competenza] = competenzeHelper;
                            }
                            else
                            {
                                CompetenzeReportHelper competenzeHelper =
                                    new CompetenzeReportHelper()
                                    {
                                        Descrizione = comp_attivita.DettaglioCompetenza.descrizione,
                                        Nome = comp_attivita.DettaglioCompetenza.nome,
                                        Provenienza =
                                            $"Attività: {attivita.DettaglioAttivita.descrizione}"
                                    };
                                dictCompetenzeHelper.Add(comp_attivita.competenza, competenzeHelper);
                            }
                        }

                        #endregion

                        #region attrezzature

                        foreach (
                            attivita_elenco_attrezzature attrez_attivita in
                                attivita.DettaglioAttivita.LstAttrezzature)
                        {
                            // Equipment is keyed by its own id. Its origin text uses the
                            // description of the activity on the link row.
                            if (dictAttrezzatureHelper.ContainsKey(
                                attrez_attivita.DettaglioAttrezzatura.id))
                            {
                                AttrezzatureReportHelper attrezHelper =
                                    dictAttrezzatureHelper[
                                        attrez_attivita.DettaglioAttrezzatura.id];
                                attrezHelper.Provenienza +=
                                    $"\r\nAttività {attrez_attivita.DettaglioAttivita.descrizione}";
                                dictAttrezzatureHelper[attrez_attivita.DettaglioAttrezzatura.id] =
                                    attrezHelper;
                            }
                            else
                            {
                                AttrezzatureReportHelper attrezHelper =
                                    new AttrezzatureReportHelper()
                                    {
                                        Descrizione =
                                            attrez_attivita.DettaglioAttrezzatura.descrizione,
                                        Note = attrez_attivita.DettaglioAttrezzatura.note,
                                        Provenienza =
                                            $"Attività {attrez_attivita.DettaglioAttivita.descrizione}"
                                    };
                                dictAttrezzatureHelper.Add(
                                    attrez_attivita.DettaglioAttrezzatura.id, attrezHelper);
                            }

                            #region rischi_attrezzature

                            // Equipment risks go into the same role risk dictionary. A risk linked
                            // both to the role and to a piece of equipment therefore shows one
                            // row, with the higher grade and both origins.
                            foreach (
                                attrezzature_elenco_rischi rischi_attrezzatura in
                                    attrez_attivita.DettaglioAttrezzatura.RischiAssociati)
                            {
                                if (dictRischi.ContainsKey(
                                    rischi_attrezzatura.Rischio.id))
                                {
                                    RischiReportHelper rischioHelper =
                                        dictRischi[rischi_attrezzatura.Rischio.id];

                                    // Equipment, vehicle, workplace and chemical risks update
                                    // value, description and colour when higher.
                                    if (rischioHelper.ValoreGradoRischio <
                                        rischi_attrezzatura.GradoRischio.Probabilita.valore*
                                        rischi_attrezzatura.GradoRischio.Danno.valore)
                                    {
                                        rischioHelper.ValoreGradoRischio =
                                            rischi_attrezzatura.GradoRischio.Probabilita.valore*
                                            rischi_attrezzatura.GradoRischio.Danno.valore;
                                        rischioHelper.GradoRischio =
                                            $"{rischi_attrezzatura.GradoRischio.Descrizione} (prob. {rischi_attrezzatura.GradoRischio.Probabilita.livello} / danno {rischi_attrezzatura.GradoRischio.Danno.livello})";
                                        rischioHelper.BackgroundColor =
                                            MediaColor.FromRgb(
                                                Convert.ToByte(rischi_attrezzatura.GradoRischio.Color_R),
                                                Convert.ToByte(rischi_attrezzatura.GradoRischio.Color_G),
                                                Convert.ToByte(rischi_attrezzatura.GradoRischio.Color_B));
                                    }

                                    // The origin names both the activity and the equipment, for
                                    // example 'Attività Saldatura / Attrezzatura Saldatrice'.
                                    rischioHelper.Provenienza +=
                                        $"\r\nAttività {attivita.DettaglioAttivita.descrizione} / Attrezzatura {attrez_attivita.DettaglioAttrezzatura.descrizione}";

                                    dictRischi[rischi_attrezzatura.Rischio.id] =
                                        rischioHelper;
                                }
                                else
                                {
                                    // DPIs of a risk first met through equipment are collected
                                    // here, with origin 'Rischio' plus the risk's name.
                                    GetDPIRischio(rischi_attrezzatura.Rischio, dictDPIHelper, dictCorsiHelper);

                                    RischiReportHelper rischioHelper = new RischiReportHelper();
                                    rischioHelper.Rischio =
                                        rischi_attrezzatura.Rischio.nome;
                                    rischioHelper.ValoreGradoRischio =
                                        rischi_attrezzatura.GradoRischio.Probabilita.valore*
                                        rischi_attrezzatura.GradoRischio.Danno.valore;
                                    rischioHelper.GradoRischio =
                                        $"{rischi_attrezzatura.GradoRischio.Descrizione} (prob. {rischi_attrezzatura.GradoRischio.Probabilita.livello} / danno {rischi_attrezzatura.GradoRischio.Danno.livello})";
                                    rischioHelper.BackgroundColor =
                                        MediaColor.FromRgb(
                                            Convert.ToByte(rischi_attrezzatura.GradoRischio.Color_R),
                                            Convert.ToByte(rischi_attrezzatura.GradoRischio.Color_G),
                                            Convert.ToByte(rischi_attrezzatura.GradoRischio.Color_B));
                                    rischioHelper.Note = rischi_attrezzatura.Note;
                                    rischioHelper.Provenienza =
                                        $"Attività {attivita.DettaglioAttivita.descrizione} / Attrezzatura {attrez_attivita.DettaglioAttrezzatura.descrizione}";

                                    dictRischi.Add(rischi_attrezzatura.Rischio.id, rischioHelper);
                                }
                            }

                            #endregion

                            #region corsi_attrezzature

                            foreach (
                                attrezzature_elenco_corsi corso_attrezzatura in
                                    attrez_attivita.DettaglioAttrezzatura.CorsiAssociati)
                            {
                                // Courses from equipment are keyed by the course id. The same
                                // course reached through different link rows merges into one
                                // entry.
                                if (dictCorsiHelper.ContainsKey(corso_attrezzatura.FK_Corso))
                                {
                                    CorsiReportHelper corsiHelper =
                                        dictCorsiHelper[corso_attrezzatura.FK_Corso];
                                    corsiHelper.Provenienza +=
                                        $"\r\nAttività {attivita.DettaglioAttivita.descrizione} / Attrezzatura {attrez_attivita.DettaglioAttrezzatura.descrizione}";
                                    dictCorsiHelper[corso_attrezzatura.FK_Corso] = corsiHelper;
                                }
                                else
                                {
                                    // New course: name, description, type and periodicity come
                                    // from the course entity. Later occurrences only add origin
                                    // lines.
                                    CorsiReportHelper corsiHelper = new CorsiReportHelper();
                                    corsiHelper.Descrizione =
                                        corso_attrezzatura.Corso.descrizione;
                                    corsiHelper.Nome = corso_attrezzatura.Corso.nome;
                                    corsiHelper.Periodicita =
                                        $"{corso_attrezzatura.Corso.periodicitaAnni} anni {corso_attrezzatura.Corso.PeriodicitaMesi} mesi {corso_attrezzatura.Corso.PeriodicitaGiorni} giorni";
                                    corsiHelper.Provenienza =
                                        $"Attività {attivita.DettaglioAttivita.descrizione} / Attrezzatura {attrez_attivita.DettaglioAttrezzatura.descrizione}";
                                    corsiHelper.Tipo =
                                        corso_attrezzatura.Corso.TipoCorso.descrizione;
                                    dictCorsiHelper.Add(corso_attrezzatura.FK_Corso, corsiHelper);
                                }
                            }

                            #endregion
                        }

                        #endregion

                        #region mezzi_attivita

                        // Vehicles follow the equipment pattern: the vehicle is merged by id, then
                        // its risks and courses go into the role dictionaries.
                        foreach (
                            attivita_elenco_mezzi mezzo_attivita in
                                attivita.DettaglioAttivita.LstMezzi)
                        {
                            if (dictMezziHelper.ContainsKey(
                                mezzo_attivita.DettaglioMezzo.id))
                            {
                                MezziReportHelper mezzoHelper =
                                    dictMezziHelper[
                                        mezzo_attivita.DettaglioMezzo.id];
                                // The origin uses the description of the activity on the vehicle
                                // link row.
                                mezzoHelper.Provenienza +=
                                    $"\r\nAttività {mezzo_attivita.DettaglioAttivita.descrizione}";
                                dictMezziHelper[mezzo_attivita.DettaglioMezzo.id] =
                                    mezzoHelper;
                            }
                            else
                            {
                                MezziReportHelper mezzoHelper = new MezziReportHelper()
                                {
                                    Descrizione = mezzo_attivita.DettaglioMezzo.descrizione,
                                    Note = mezzo_attivita.DettaglioMezzo.note,
                                    Provenienza =
                                        $"Attività {mezzo_attivita.DettaglioAttivita.descrizione}"
                                };
                                dictMezziHelper.Add(mezzo_attivita.DettaglioMezzo.id,
                                    mezzoHelper);
                            }

                            #region rischi_mezzi

                            foreach (
                                mezzi_elenco_rischi rischi_mezzo in
                                    mezzo_attivita.DettaglioMezzo.RischiAssociati)
                            {
                                // Vehicle risks merge by risk id with the same strictly-higher
                                // rule for grade and colour, and always add an origin line naming
                                // activity and vehicle.
                                if (dictRischi.ContainsKey(rischi_mezzo.Rischio.id))
                                {
                                    RischiReportHelper rischioHelper =
                                        dictRischi[rischi_mezzo.Rischio.id];

                                    if (rischioHelper.ValoreGradoRischio <
                                        rischi_mezzo.GradoRischio.Probabilita.valore*
                                        rischi_mezzo.GradoRischio.Danno.valore)
                                    {
                                        rischioHelper.ValoreGradoRischio =
                                            rischi_mezzo.GradoRischio.Probabilita.valore*
                                            rischi_mezzo.GradoRischio.Danno.valore;
                                        rischioHelper.GradoRischio =
                                            $"{rischi_mezzo.GradoRischio.Descrizione} (prob. {rischi_mezzo.GradoRischio.Probabilita.livello} / danno {rischi_mezzo.GradoRischio.Danno.livello})";
                                        rischioHelper.BackgroundColor =
                                            MediaColor.FromRgb(
                                                Convert.ToByte(rischi_mezzo.GradoRischio.Color_R),
                                                Convert.ToByte(rischi_mezzo.GradoRischio.Color_G),
                                                Convert.ToByte(rischi_mezzo.GradoRischio.Color_B));
                                    }

                                    rischioHelper.Provenienza +=
                                        $"\r\nAttività {attivita.DettaglioAttivita.descrizione} / Mezzo {mezzo_attivita.DettaglioMezzo.descrizione}";

                                    dictRischi[rischi_mezzo.Rischio.id] = rischioHelper;
                                }
                                else
                                {
                                    // A risk first met through a vehicle also brings in its DPIs
                                    // and their courses.
                                    GetDPIRischio(rischi_mezzo.Rischio, dictDPIHelper, dictCorsiHelper);

                                    RischiReportHelper rischioHelper = new RischiReportHelper();
                                    rischioHelper.Rischio = rischi_mezzo.Rischio.nome;
                                    rischioHelper.ValoreGradoRischio =
                                        rischi_mezzo.GradoRischio.Probabilita.valore*
                                        rischi_mezzo.GradoRischio.Danno.valore;
                                    rischioHelper.GradoRischio =
                                        $"{rischi_mezzo.GradoRischio.Descrizione} (prob. {rischi_mezzo.GradoRischio.Probabilita.livello} / danno {rischi_mezzo.GradoRischio.Danno.livello})";
                                    rischioHelper.BackgroundColor =
                                        MediaColor.FromRgb(
                                            Convert.ToByte(rischi_mezzo.GradoRischio.Color_R),
                                            Convert.ToByte(rischi_mezzo.GradoRischio.Color_G),
                                            Convert.ToByte(rischi_mezzo.GradoRischio.Color_B));
                                    rischioHelper.Note = rischi_mezzo.Note;
                                    rischioHelper.Provenienza =
                                        $"Attività {attivita.DettaglioAttivita.descrizione} / Mezzo {mezzo_attivita.DettaglioMezzo.descrizione}";

                                    dictRischi.Add(rischi_mezzo.Rischio.id, rischioHelper);
                                }
                            }

                            #endregion

                            #region corsi_mezzi

                            // Vehicle courses merge by FK_Corso, like the equipment courses above.
                            foreach (
                                mezzi_elenco_corsi corso_mezzo in
                                    mezzo_attivita.DettaglioMezzo.CorsiAssociati)
                            {
                                if (dictCorsiHelper.ContainsKey(corso_mezzo.FK_Corso))
                                {
                                    CorsiReportHelper corsiHelper = dictCorsiHelper[corso_mezzo.FK_Corso];
                                    corsiHelper.Provenienza +=
                                        $"\r\nAttività {attivita.DettaglioAttivita.descrizione} / Mezzo {mezzo_attivita.DettaglioMezzo.descrizione}";
                                    dictCorsiHelper[corso_mezzo.FK_Corso] = corsiHelper;
                                }
                                else
                                {
                                    CorsiReportHelper corsiHelper = new CorsiReportHelper();
                                    corsiHelper.Descrizione = corso_mezzo.Corso.descrizione;
                                    corsiHelper.Nome = corso_mezzo.Corso.nome;
                                    corsiHelper.Periodicita =
                                        $"{corso_mezzo.Corso.periodicitaAnni} anni {corso_mezzo.Corso.PeriodicitaMesi} mesi {corso_mezzo.Corso.PeriodicitaGiorni} giorni";
                                    corsiHelper.Provenienza =
                                        $"Attività {attivita.DettaglioAttivita.descrizione} / Mezzo {mezzo_attivita.DettaglioMezzo.descrizione}";
                                    corsiHelper.Tipo = corso_mezzo.Corso.TipoCorso.descrizione;
                                    dictCorsiHelper.Add(corso_mezzo.FK_Corso, corsiHelper);
                                }
                            }

                            #endregion
                        }

                        #endregion

                        #region luoghi_attivita

                        // Workplaces follow the same pattern: merged by workplace id, then their
                        // risks and courses.
                        foreach (
                            attivita_elenco_luoghi luogo_attivita in
                                attivita.DettaglioAttivita.LstLuoghi)
                        {
                            if (dictLuoghiHelper.ContainsKey(
                                luogo_attivita.DettaglioLuogo.id))
                            {
                                LuoghiLavoroReportHelper luogoHelper =
                                    dictLuoghiHelper[
                                        luogo_attivita.DettaglioLuogo.id];
                                luogoHelper.Provenienza +=
                                    $"\r\nAttività {luogo_attivita.DettaglioAttivita.descrizione}";
                            }
                            else
                            {
                                LuoghiLavoroReportHelper luogoHelper = new LuoghiLavoroReportHelper()
                                {
                                    Descrizione = luogo_attivita.DettaglioLuogo.descrizione,
                                    Note = luogo_attivita.DettaglioLuogo.note,
                                    Provenienza =
                                        $"Attività {luogo_attivita.DettaglioAttivita.descrizione}"
                                };
                                dictLuoghiHelper.Add(luogo_attivita.DettaglioLuogo.id,
                                    luogoHelper);
                            }

                            #region rischi_luoghi

                            foreach (
                                luoghi_lavoro_elenco_rischi rischi_luogo in
                                    luogo_attivita.DettaglioLuogo.RischiAssociati)
                            {
                                // Workplace risks use 'Luogo di lav.' in their origin text and the
                                // same grade rule as the other paths.
                                if (dictRischi.ContainsKey(rischi_luogo.Rischio.id))
                                {
                                    RischiReportHelper rischioHelper =
                                        dictRischi[rischi_luogo.Rischio.id];

                                    if (rischioHelper.ValoreGradoRischio <
                                        rischi_luogo.GradoRischio.Probabilita.valore*
                                        rischi_luogo.GradoRischio.Danno.valore)
                                    {
                                        rischioHelper.ValoreGradoRischio =
                                            rischi_luogo.GradoRischio.Probabilita.valore*
                                            rischi_luogo.GradoRischio.Danno.valore;
                                        rischioHelper.GradoRischio =
                                            $"{rischi_luogo.GradoRischio.Descrizione} (prob. {rischi_luogo.GradoRischio.Probabilita.livello} / danno {rischi_luogo.GradoRischio.Danno.livello})";
                                        rischioHelper.BackgroundColor =
                                            MediaColor.FromRgb(
                                                Convert.ToByte(rischi_luogo.GradoRischio.Color_R),
                                                Convert.ToByte(rischi_luogo.GradoRischio.Color_G),
                                                Convert.ToByte(rischi_luogo.GradoRischio.Color_B));
                                    }

                                    rischioHelper.Provenienza +=
                                        $"\r\nAttività {attivita.DettaglioAttivita.descrizione} / Luogo di lav. {luogo_attivita.DettaglioLuogo.descrizione}";

                                    dictRischi[rischi_luogo.Rischio.id] = rischioHelper;
                                }
                                else
                                {
                                    // A risk first met through a workplace brings in its DPIs
                                    // here.
                                    GetDPIRischio(rischi_luogo.Rischio, dictDPIHelper, dictCorsiHelper);

                                    RischiReportHelper rischioHelper = new RischiReportHelper();
                                    rischioHelper.Rischio = rischi_luogo.Rischio.nome;
                                    rischioHelper.ValoreGradoRischio =
                                        rischi_luogo.GradoRischio.Probabilita.valore*
                                        rischi_luogo.GradoRischio.Danno.valore;
                                    rischioHelper.GradoRischio =
                                        $"{rischi_luogo.GradoRischio.Descrizione} (prob. {rischi_luogo.GradoRischio.Probabilita.livello} / danno {rischi_luogo.GradoRischio.Danno.livello})";
                                    rischioHelper.BackgroundColor =
                                        MediaColor.FromRgb(
                                            Convert.ToByte(rischi_luogo.GradoRischio.Color_R),
                                            Convert.ToByte(rischi_luogo.GradoRischio.Color_G),
                                            Convert.ToByte(rischi_luogo.GradoRischio.Color_B));
                                    rischioHelper.Note = rischi_luogo.Note;
                                    rischioHelper.Provenienza =
                                        $"Attività {attivita.DettaglioAttivita.descrizione} / Luogo di lav. {luogo_attivita.DettaglioLuogo.descrizione}";

                                    dictRischi.Add(rischi_luogo.Rischio.id, rischioHelper);
                                }
                            }

                            #endregion

                            #region corsi_luoghi

                            foreach (
                                luoghi_lavoro_elenco_corsi corso_luogo in
                                    luogo_attivita.DettaglioLuogo.CorsiAssociati)
                            {
                                // Workplace courses merge by FK_Corso into the role's course
                                // dictionary.
                                if (dictCorsiHelper.ContainsKey(corso_luogo.FK_Corso))
                                {
                                    CorsiReportHelper corsiHelper = dictCorsiHelper[corso_luogo.FK_Corso];
                                    corsiHelper.Provenienza +=
                                        $"\r\nAttività {attivita.DettaglioAttivita.descrizione} / Luogo di lav. {luogo_attivita.DettaglioLuogo.descrizione}";
                                    dictCorsiHelper[corso_luogo.FK_Corso] = corsiHelper;
                                }
                                else
                                {
                                    CorsiReportHelper corsiHelper = new CorsiReportHelper();
                                    corsiHelper.Descrizione = corso_luogo.Corso.descrizione;
                                    corsiHelper.Nome = corso_luogo.Corso.nome;
                                    corsiHelper.Periodicita =
                                        $"{corso_luogo.Corso.periodicitaAnni} anni {corso_luogo.Corso.PeriodicitaMesi} mesi {corso_luogo.Corso.PeriodicitaGiorni} giorni";
                                    corsiHelper.Provenienza =
                                        $"Attività {attivita.DettaglioAttivita.descrizione} / Luogo di lav. {luogo_attivita.DettaglioLuogo.descrizione}";
                                    corsiHelper.Tipo = corso_luogo.Corso.TipoCorso.descrizione;
                                    dictCorsiHelper.Add(corso_luogo.FK_Corso, corsiHelper);
                                }
                            }

                            #endregion
                        }

                        #endregion

                        #region prodotti_chimici_attivita

                        // Chemical products follow the same pattern. Their link row exposes the
                        // product as ProdottoChimico and the activity as Attivita.
                        foreach (
                            attivita_elenco_prodotti_chimici prodotto_attivita in
                                attivita.DettaglioAttivita.LstProdottiChimici)
                        {
                            if (dictProdottiHelper.ContainsKey(
                                prodotto_attivita.ProdottoChimico.id))
                            {
                                ProdottiChimiciReportHelper prodHelper =
                                    dictProdottiHelper[
                                        prodotto_attivita.ProdottoChimico.id];
                                prodHelper.Provenienza +=
                                    $"\r\nAttività {prodotto_attivita.Attivita.descrizione}";
                                dictProdottiHelper[prodotto_attivita.ProdottoChimico.id] =
                                    prodHelper;
                            }
                            else
                            {
                                ProdottiChimiciReportHelper prodHelper =
                                    new ProdottiChimiciReportHelper()
                                    {
                                        Descrizione = prodotto_attivita.ProdottoChimico.descrizione,
                                        Note = prodotto_attivita.ProdottoChimico.note,
                                        Provenienza =
                                            $"Attività {prodotto_attivita.Attivita.descrizione}"
                                    };
                                dictProdottiHelper.Add(prodotto_attivita.ProdottoChimico.id,
                                    prodHelper);
                            }

                            #region rischi_prodotti

                            foreach (
                                prodotti_chimici_elenco_rischi rischi_prodotto in
                                    prodotto_attivita.ProdottoChimico.RischiAssociati)
                            {
                                // Product risks merge like the others, with origin text 'Prod.
                                // chimico' plus the product description.
                                if (dictRischi.ContainsKey(rischi_prodotto.Rischio.id))
                                {
                                    RischiReportHelper rischioHelper =
                                        dictRischi[rischi_prodotto.Rischio.id];

                                    if (rischioHelper.ValoreGradoRischio <
                                        rischi_prodotto.GradoRischio.Probabilita.valore*
                                        rischi_prodotto.GradoRischio.Danno.valore)
                                    {
                                        rischioHelper.ValoreGradoRischio =
                                            rischi_prodotto.GradoRischio.Probabilita.valore*
                                            rischi_prodotto.GradoRischio.Danno.valore;
                                        rischioHelper.GradoRischio =
                                            $"{rischi_prodotto.GradoRischio.Descrizione} (prob. {rischi_prodotto.GradoRischio.Probabilita.livello} / danno {rischi_prodotto.GradoRischio.Danno.livello})";
                                        rischioHelper.BackgroundColor =
                                            MediaColor.FromRgb(
                                                Convert.ToByte(rischi_prodotto.GradoRischio.Color_R),
                                                Convert.ToByte(rischi_prodotto.GradoRischio.Color_G),
                                                Convert.ToByte(rischi_prodotto.GradoRischio.Color_B));
                                    }

                                    rischioHelper.Provenienza +=
                                        $"\r\nAttività {attivita.DettaglioAttivita.descrizione} / Prod. chimico {prodotto_attivita.ProdottoChimico.descrizione}";

                                    dictRischi[rischi_prodotto.Rischio.id] = rischioHelper;
                                }
                                else
                                {
                                    // A risk first met through a chemical product brings in its
                                    // DPIs here.
                                    GetDPIRischio(rischi_prodotto.Rischio, dictDPIHelper, dictCorsiHelper);

                                    RischiReportHelper rischioHelper = new RischiReportHelper();
                                    rischioHelper.Rischio = rischi_prodotto.Rischio.nome;
                                    rischioHelper.ValoreGradoRischio =
                                        rischi_prodotto.GradoRischio.Probabilita.valore*
                                        rischi_prodotto.GradoRischio.Danno.valore;
                                    rischioHelper.GradoRischio =
                                        $"{rischi_prodotto.GradoRischio.Descrizione} (prob. {rischi_prodotto.GradoRischio.Probabilita.livello} / danno {rischi_prodotto.GradoRischio.Danno.livello})";
                                    rischioHelper.BackgroundColor =
                                        MediaColor.FromRgb(
                                            Convert.ToByte(rischi_prodotto.GradoRischio.Color_R),
                                            Convert.ToByte(rischi_prodotto.GradoRischio.Color_G),
                                            Convert.ToByte(rischi_prodotto.GradoRischio.Color_B));
                                    rischioHelper.Note = rischi_prodotto.Note;
                                    rischioHelper.Provenienza =
                                        $"Attività {attivita.DettaglioAttivita.descrizione} / Prod. chimico {prodotto_attivita.ProdottoChimico.descrizione}";

                                    dictRischi.Add(rischi_prodotto.Rischio.id, rischioHelper);
                                }
                            }

                            #endregion

                            #region corsi_prodotti

                            foreach (
                                prodotti_chimici_elenco_corsi corso_prodotto in
                                    prodotto_attivita.ProdottoChimico.CorsiAssociati)
                            {
                                // Product courses merge by FK_Corso, completing the set of course
                                // sources for the role.
                                if (dictCorsiHelper.ContainsKey(corso_prodotto.FK_Corso))
                                {
                                    CorsiReportHelper corsiHelper =
                                        dictCorsiHelper[corso_prodotto.FK_Corso];
                                    corsiHelper.Provenienza +=
                                        $"\r\nAttività {attivita.DettaglioAttivita.descrizione} / Prod. chimico {prodotto_attivita.ProdottoChimico.descrizione}";
                                    dictCorsiHelper[corso_prodotto.FK_Corso] = corsiHelper;
                                }
                                else
                                {
                                    CorsiReportHelper corsiHelper = new CorsiReportHelper();
                                    corsiHelper.Descrizione = corso_prodotto.Corso.descrizione;
                                    corsiHelper.Nome = corso_prodotto.Corso.nome;
                                    corsiHelper.Periodicita =
                                        $"{corso_prodotto.Corso.periodicitaAnni} anni {corso_prodotto.Corso.PeriodicitaMesi} mesi {corso_prodotto.Corso.PeriodicitaGiorni} giorni";
                                    corsiHelper.Provenienza =
                                        $"Attività {attivita.DettaglioAttivita.descrizione} / Prod. chimico {prodotto_attivita.ProdottoChimico.descrizione}";
                                    corsiHelper.Tipo = corso_prodotto.Corso.TipoCorso.descrizione;
                                    dictCorsiHelper.Add(corso_prodotto.FK_Corso, corsiHelper);
                                }
                            }

                            #endregion
                        }

                        #endregion

                        #region procedure_attivita

                        // Procedures are merged by procedure id and have no linked risks or
                        // courses.
                        foreach (
                            attivita_elenco_procedure procedura_attivita in
                                attivita.DettaglioAttivita.LstProcedure)
                        {
                            if (dictProcedureHelper.ContainsKey(
                                procedura_attivita.DettaglioProcedura.id))
                            {
                                ProcedureHelperClass proceHelper =
                                    dictProcedureHelper[
                                        procedura_attivita.DettaglioProcedura.id];
                                proceHelper.Provenienza +=
                                    $"\r\nAttività {procedura_attivita.DettaglioAttivita.descrizione}";
                                dictProcedureHelper[procedura_attivita.DettaglioProcedura.id] =
                                    proceHelper;
                            }
                            else
                            {
                                ProcedureHelperClass proceHelper = new ProcedureHelperClass()
                                {
                                    Descrizione = procedura_attivita.DettaglioProcedura.descrizione,
                                    Nome = procedura_attivita.DettaglioProcedura.nome,
                                    Provenienza =
                                        $"Attività {procedura_attivita.DettaglioAttivita.descrizione}"
                                };
                                dictProcedureHelper.Add(procedura_attivita.DettaglioProcedura.id,
                                    proceHelper);
                            }
                        }

                        #endregion

                        mansioneHelper.LstAttivita.Add(attivitaHelper);
                    }

                    #endregion

                    // The dictionaries are copied into the role's lists in their enumeration
                    // order, and the role reports print them in that order.
                    foreach (KeyValuePair<int, RischiReportHelper> rischio in dictRischi)
                    {
                        mansioneHelper.LstRischi.Add(rischio.Value);
                    }
                    foreach (KeyValuePair<int, CorsiReportHelper> corso in dictCorsiHelper)
                    {
                        mansioneHelper.LstCorsi.Add(corso.Value);
                    }
                    foreach (KeyValuePair<int, CompetenzeReportHelper> compe in dictCompetenzeHelper)
                    {
                        mansioneHelper.LstCompetenze.Add(compe.Value);
                    }
                    foreach (KeyValuePair<int, MezziReportHelper> mezzo in dictMezziHelper)
                    {
                        mansioneHelper.LstMezzi.Add(mezzo.Value);
                    }
                    foreach (
                        KeyValuePair<int, AttrezzatureReportHelper> attrez in
                            dictAttrezzatureHelper)
                    {
                        mansioneHelper.LstAttrezzature.Add(attrez.Value);
                    }
                    foreach (KeyValuePair<int, LuoghiLavoroReportHelper> luogo in dictLuoghiHelper)
                    {
                        mansioneHelper.LstLuoghiLavoro.Add(luogo.Value);
                    }
                    foreach (
                        KeyValuePair<int, ProdottiChimiciReportHelper> prod in dictProdottiHelper)
                    {
                        mansioneHelper.LstProdottiChimici.Add(prod.Value);
                    }
                    foreach (
                        KeyValuePair<int, ProcedureHelperClass> proce in
                            dictProcedureHelper)
                    {
                        mansioneHelper.LstProcedure.Add(proce.Value);
                    }
                    foreach (
                        KeyValuePair<int, DPIReportHelper> dpi in
                            dictDPIHelper)
                    {
                        mansioneHelper.LstDPI.Add(dpi.Value);
                    }

                    // A role is added only after all its lists are filled, so an exception
                    // part-way through leaves that role out of the result.
                    lstRet.Add(mansioneHelper);
                }
            }
            catch (Exception e)
            {
                // The error is reported, and the roles completed before it are still returned.
                HandleError(this, "Errore esportazione mansioni", e);
            }

            return lstRet;
        }

        /// <summary>
        /// Builds one AttivitaHelperClass per selected activity, with the same merging rules as the
        /// activity part of EsportaMansioni. Here the dictionaries are per activity, and no DPIs
        /// are collected, because GetDPIRischio is never called. Errors are reported, and the
        /// activities completed before the failure are returned.
        /// </summary>
        private IList<AttivitaHelperClass> EsportaAttivita()
        {
            List<AttivitaHelperClass> lstRet = new List<AttivitaHelperClass>();

            try
            {
                // Reads _lstAttivita directly, so the activities must already have been loaded
                // through LstAttivita. Selection comes from Selezionata on the cached entities.
                foreach (attivita attivita in _lstAttivita.Where(x => x.Selezionata))
                {
                    // Dictionaries are per activity, so a risk shared by two selected activities
                    // appears under each, with separate grades and origins.
                    Dictionary<int, RischiReportHelper> dictRischi =
                        new Dictionary<int, RischiReportHelper>();
                    Dictionary<int, MezziReportHelper> dictMezziHelper =
                        new Dictionary<int, MezziReportHelper>();
                    Dictionary<int, AttrezzatureReportHelper> dictAttrezzatureHelper =
                        new Dictionary<int, AttrezzatureReportHelper>();
                    Dictionary<int, LuoghiLavoroReportHelper> dictLuoghiHelper =
                        new Dictionary<int, LuoghiLavoroReportHelper>();
                    Dictionary<int, CompetenzeReportHelper> dictCompetenzeHelper =
                        new Dictionary<int, CompetenzeReportHelper>();
                    Dictionary<int, CorsiReportHelper> dictCorsiHelper =
                        new Dictionary<int, CorsiReportHelper>();
                    Dictionary<int, ProdottiChimiciReportHelper> dictProdottiHelper =
                        new Dictionary<int, ProdottiChimiciReportHelper>();
                    Dictionary<int, ProcedureHelperClass> dictProcedureHelper =
                        new Dictionary<int, ProcedureHelperClass>();

                    // Unlike the activity helpers built for roles, this one receives every merged
                    // list at the end of the pass.
                    AttivitaHelperClass attivitaHelper = new AttivitaHelperClass();
                    attivitaHelper.Descrizione = attivita.descrizione;
                    attivitaHelper.Note = attivita.note;

                    #region rischi_attivita

                    // The activity's own risks come first, so 'Attività X ' starts each entry's
                    // origin text. The equipment, vehicle, workplace and product paths then add
                    // their lines.
                    foreach (
                        attivita_elenco_rischi ris_attivita in
                            attivita.LstRischi)
                    {
                        if (dictRischi.ContainsKey(ris_attivita.DettaglioRischio.id))
                        {
                            RischiReportHelper rischioHelper =
                                dictRischi[ris_attivita.DettaglioRischio.id];

                            // Same strictly-higher rule as for roles: a kept 1×4=4 is not replaced
                            // by a later 2×2=4, because 4 is not less than 4.
                            if (
                                rischioHelper.ValoreGradoRischio <
                                ris_attivita.DettaglioGradoRischio.Probabilita.valore*
                                ris_attivita.DettaglioGradoRischio.Danno.valore)
                            {
                                rischioHelper.ValoreGradoRischio =
                                    ris_attivita.DettaglioGradoRischio.Probabilita.valore*
                                    ris_attivita.DettaglioGradoRischio.Danno.valore;
                                rischioHelper.GradoRischio =
                                    $"{ris_attivita.DettaglioGradoRischio.Descrizione} (prob. {ris_attivita.DettaglioGradoRischio.Probabilita.livello} / danno {ris_attivita.DettaglioGradoRischio.Danno.livello})";
                                rischioHelper.BackgroundColor =
                                    MediaColor.FromRgb(
                                        Convert.ToByte(
                                            ris_attivita.DettaglioGradoRischio.Color_R),
                                        Convert.ToByte(
                                            ris_attivita.DettaglioGradoRischio.Color_G),
                                        Convert.ToByte(
                                            ris_attivita.DettaglioGradoRischio.Color_B));
                            }

                            rischioHelper.Provenienza +=
                                $"\r\nAttività {attivita.descrizione} ";

                            dictRischi[ris_attivita.DettaglioRischio.id] = rischioHelper;
                        }
                        else
                        {
                            // Activity-level risks get no Note, so their third column in the
                            // document shows the origin text followed by an empty line.
                            RischiReportHelper rischioHelper = new RischiReportHelper();
                            rischioHelper.Rischio = ris_attivita.DettaglioRischio.nome;
                            rischioHelper.ValoreGradoRischio =
                                ris_attivita.DettaglioGradoRischio.Probabilita.valore*
                                ris_attivita.DettaglioGradoRischio.Danno.valore;
                            rischioHelper.GradoRischio =
                                $"{ris_attivita.DettaglioGradoRischio.Descrizione} (prob. {ris_attivita.DettaglioGradoRischio.Probabilita.livello} / danno {ris_attivita.DettaglioGradoRischio.Danno.livello})";
                            rischioHelper.Provenienza = $"Attività {attivita.descrizione} ";
                            rischioHelper.BackgroundColor =
                                MediaColor.FromRgb(
                                    Convert.ToByte(
                                        ris_attivita.DettaglioGradoRischio.Color_R),
                                    Convert.ToByte(
                                        ris_attivita.DettaglioGradoRischio.Color_G),
                                    Convert.ToByte(
                                        ris_attivita.DettaglioGradoRischio.Color_B));

                            dictRischi.Add(ris_attivita.DettaglioRischio.id, rischioHelper);
                        }
                    }

                    #endregion

                    #region competenze_attivita

                    // Competences are keyed by the link's competenza value. Repeats add an origin
                    // line with a colon after 'Attività'.
                    foreach (
                        attivita_elenco_competenze comp_attivita in
                            attivita.LstCompetenze)
                    {
                        if (dictCompetenzeHelper.ContainsKey(comp_attivita.competenza))
                        {
                            CompetenzeReportHelper competenzeHelper =
                                dictCompetenzeHelper[comp_attivita.competenza];
                            competenzeHelper.Provenienza +=
                                $"\r\nAttività: {attivita.descrizione}";
                            dictCompetenzeHelper[comp_attivita.competenza] = competenzeHelper;
                        }
                        else
                        {
                            CompetenzeReportHelper competenzeHelper = new CompetenzeReportHelper()
                            {
                                Descrizione = comp_attivita.DettaglioCompetenza.descrizione,
                                Nome = comp_attivita.DettaglioCompetenza.nome,
                                Provenienza = $"Attività: {attivita.descrizione}"
                            };
                            dictCompetenzeHelper.Add(comp_attivita.competenza, competenzeHelper);
                        }
                    }

                    #endregion

                    #region attrezzature

                    // Equipment merged by id, then its risks and courses are merged into this
                    // activity's dictionaries.
                    foreach (
                        attivita_elenco_attrezzature attrez_attivita in
                            attivita.LstAttrezzature)
                    {
                        if (dictAttrezzatureHelper.ContainsKey(
                            attrez_attivita.DettaglioAttrezzatura.id))
                        {
                            AttrezzatureReportHelper attrezHelper =
                                dictAttrezzatureHelper[
                                    attrez_attivita.DettaglioAttrezzatura.id];
                            attrezHelper.Provenienza +=
                                $"\r\nAttività {attrez_attivita.DettaglioAttivita.descrizione}";
                            dictAttrezzatureHelper[attrez_attivita.DettaglioAttrezzatura.id] =
                                attrezHelper;
                        }
                        else
                        {
                            AttrezzatureReportHelper attrezHelper = new AttrezzatureReportHelper()
                            {
                                Descrizione = attrez_attivita.DettaglioAttrezzatura.descrizione,
                                Note = attrez_attivita.DettaglioAttrezzatura.note,
                                Provenienza =
                                    $"Attività {attrez_attivita.DettaglioAttivita.descrizione}"
                            };
                            dictAttrezzatureHelper.Add(
                                attrez_attivita.DettaglioAttrezzatura.id, attrezHelper);
                        }

                        #region rischi_attrezzature

                        foreach (
                            attrezzature_elenco_rischi rischi_attrezzatura in
                                attrez_attivita.DettaglioAttrezzatura.RischiAssociati)
                        {
                            // Equipment risks use the same merge as the activity's own risks, but
                            // a new entry also takes the link's note.
                            if (dictRischi.ContainsKey(rischi_attrezzatura.Rischio.id))
                            {
                                RischiReportHelper rischioHelper =
                                    dictRischi[rischi_attrezzatura.Rischio.id];

                                if (rischioHelper.ValoreGradoRischio <
                                    rischi_attrezzatura.GradoRischio.Probabilita.valore*
                                    rischi_attrezzatura.GradoRischio.Danno.valore)
                                {
                                    rischioHelper.ValoreGradoRischio =
                                        rischi_attrezzatura.GradoRischio.Probabilita.valore*
                                        rischi_attrezzatura.GradoRischio.Danno.valore;
                                    rischioHelper.GradoRischio =
                                        $"{rischi_attrezzatura.GradoRischio.Descrizione} (prob. {rischi_attrezzatura.GradoRischio.Probabilita.livello} / danno {rischi_attrezzatura.GradoRischio.Danno.livello})";
                                    rischioHelper.BackgroundColor =
                                        MediaColor.FromRgb(
                                            Convert.ToByte(rischi_attrezzatura.GradoRischio.Color_R),
                                            Convert.ToByte(rischi_attrezzatura.GradoRischio.Color_G),
                                            Convert.ToByte(rischi_attrezzatura.GradoRischio.Color_B));
                                }

                                rischioHelper.Provenienza +=
                                    $"\r\nAttività {attivita.descrizione} / Attrezzatura {attrez_attivita.DettaglioAttrezzatura.descrizione}";

                                dictRischi[rischi_attrezzatura.Rischio.id] = rischioHelper;
                            }
                            else
                            {
                                RischiReportHelper rischioHelper = new RischiReportHelper();
                                rischioHelper.Rischio = rischi_attrezzatura.Rischio.nome;
                                rischioHelper.ValoreGradoRischio =
                                    rischi_attrezzatura.GradoRischio.Probabilita.valore*
                                    rischi_attrezzatura.GradoRischio.Danno.valore;
                                rischioHelper.GradoRischio =
                                    $"{rischi_attrezzatura.GradoRischio.Descrizione} (prob. {rischi_attrezzatura.GradoRischio.Probabilita.livello} / danno {rischi_attrezzatura.GradoRischio.Danno.livello})";
                                rischioHelper.BackgroundColor =
                                    MediaColor.FromRgb(
                                        Convert.ToByte(rischi_attrezzatura.GradoRischio.Color_R),
                                        Convert.ToByte(rischi_attrezzatura.GradoRischio.Color_G),
                                        Convert.ToByte(rischi_attrezzatura.GradoRischio.Color_B));
                                rischioHelper.Note = rischi_attrezzatura.Note;
                                rischioHelper.Provenienza =
                                    $"Attività {attivita.descrizione} / Attrezzatura {attrez_attivita.DettaglioAttrezzatura.descrizione}";

                                dictRischi.Add(rischi_attrezzatura.Rischio.id, rischioHelper);
                            }
                        }

                        #endregion

                        #region corsi_attrezzature

                        foreach (
                            attrezzature_elenco_corsi corso_attrezzatura in
                                attrez_attivita.DettaglioAttrezzatura.CorsiAssociati)
                        {
                            // Equipment courses merge by FK_Corso. A course reached through
                            // several items keeps the first item's name, type and periodicity.
                            if (dictCorsiHelper.ContainsKey(corso_attrezzatura.FK_Corso))
                            {
                                CorsiReportHelper corsiHelper =
                                    dictCorsiHelper[corso_attrezzatura.FK_Corso];
                                corsiHelper.Provenienza +=
                                    $"\r\nAttività {attivita.descrizione} / Attrezzatura {attrez_attivita.DettaglioAttrezzatura.descrizione}";
                                dictCorsiHelper[corso_attrezzatura.FK_Corso] = corsiHelper;
                            }
                            else
                            {
                                CorsiReportHelper corsiHelper = new CorsiReportHelper();
                                corsiHelper.Descrizione = corso_attrezzatura.Corso.descrizione;
                                corsiHelper.Nome = corso_attrezzatura.Corso.nome;
                                corsiHelper.Periodicita =
                                    $"{corso_attrezzatura.Corso.periodicitaAnni} anni {corso_attrezzatura.Corso.PeriodicitaMesi} mesi {corso_attrezzatura.Corso.PeriodicitaGiorni} giorni";
                                corsiHelper.Provenienza =
                                    $"Attività {attivita.descrizione} / Attrezzatura {attrez_attivita.DettaglioAttrezzatura.descrizione}";
                                corsiHelper.Tipo = corso_attrezzatura.Corso.TipoCorso.descrizione;
                                dictCorsiHelper.Add(corso_attrezzatura.FK_Corso, corsiHelper);
                            }
                        }

                        #endregion
                    }

                    #endregion

                    #region mezzi_attivita

                    // Vehicles merged by id, with their risks and courses following, as for
                    // equipment.
                    foreach (
                        attivita_elenco_mezzi mezzo_attivita in
                            attivita.LstMezzi)
                    {
                        if (dictMezziHelper.ContainsKey(
                            mezzo_attivita.DettaglioMezzo.id))
                        {
                            MezziReportHelper mezzoHelper =
                                dictMezziHelper[
                                    mezzo_attivita.DettaglioMezzo.id];
                            mezzoHelper.Provenienza +=
                                $"\r\nAttività {mezzo_attivita.DettaglioAttivita.descrizione}";
                            dictMezziHelper[mezzo_attivita.DettaglioMezzo.id] =
                                mezzoHelper;
                        }
                        else
                        {
                            MezziReportHelper mezzoHelper = new MezziReportHelper()
                            {
                                Descrizione = mezzo_attivita.DettaglioMezzo.descrizione,
                                Note = mezzo_attivita.DettaglioMezzo.note,
                                Provenienza =
                                    $"Attività {mezzo_attivita.DettaglioAttivita.descrizione}"
                            };
                            dictMezziHelper.Add(mezzo_attivita.DettaglioMezzo.id, mezzoHelper);
                        }

                        #region rischi_mezzi

                        foreach (
                            mezzi_elenco_rischi rischi_mezzo in
                                mezzo_attivita.DettaglioMezzo.RischiAssociati)
                        {
                            // Vehicle risks: strictly-higher grade rule, and an origin line naming
                            // the activity and the vehicle.
                            if (dictRischi.ContainsKey(rischi_mezzo.Rischio.id))
                            {
                                RischiReportHelper rischioHelper =
                                    dictRischi[rischi_mezzo.Rischio.id];

                                if (rischioHelper.ValoreGradoRischio <
                                    rischi_mezzo.GradoRischio.Probabilita.valore*
                                    rischi_mezzo.GradoRischio.Danno.valore)
                                {
                                    rischioHelper.ValoreGradoRischio =
                                        rischi_mezzo.GradoRischio.Probabilita.valore*
                                        rischi_mezzo.GradoRischio.Danno.valore;
                                    rischioHelper.GradoRischio =
                                        $"{rischi_mezzo.GradoRischio.Descrizione} (prob. {rischi_mezzo.GradoRischio.Probabilita.livello} / danno {rischi_mezzo.GradoRischio.Danno.livello})";
                                    rischioHelper.BackgroundColor =
                                        MediaColor.FromRgb(
                                            Convert.ToByte(rischi_mezzo.GradoRischio.Color_R),
                                            Convert.ToByte(rischi_mezzo.GradoRischio.Color_G),
                                            Convert.ToByte(rischi_mezzo.GradoRischio.Color_B));
                                }

                                rischioHelper.Provenienza +=
                                    $"\r\nAttività {attivita.descrizione} / Mezzo {mezzo_attivita.DettaglioMezzo.descrizione}";

                                dictRischi[rischi_mezzo.Rischio.id] = rischioHelper;
                            }
                            else
                            {
                                RischiReportHelper rischioHelper = new RischiReportHelper();
                                rischioHelper.Rischio = rischi_mezzo.Rischio.nome;
                                rischioHelper.ValoreGradoRischio =
                                    rischi_mezzo.GradoRischio.Probabilita.valore*
                                    rischi_mezzo.GradoRischio.Danno.valore;
                                rischioHelper.GradoRischio =
                                    $"{rischi_mezzo.GradoRischio.Descrizione} (prob. {rischi_mezzo.GradoRischio.Probabilita.livello} / danno {rischi_mezzo.GradoRischio.Danno.livello})";
                                rischioHelper.BackgroundColor =
                                    MediaColor.FromRgb(
                                        Convert.ToByte(rischi_mezzo.GradoRischio.Color_R),
                                        Convert.ToByte(rischi_mezzo.GradoRischio.Color_G),
                                        Convert.ToByte(rischi_mezzo.GradoRischio.Color_B));
                                rischioHelper.Note = rischi_mezzo.Note;
                                rischioHelper.Provenienza =
                                    $"Attività {attivita.descrizione} / Mezzo {mezzo_attivita.DettaglioMezzo.descrizione}";

                                dictRischi.Add(rischi_mezzo.Rischio.id, rischioHelper);
                            }
                        }

                        #endregion

                        #region corsi_mezzi

                        foreach (
                            mezzi_elenco_corsi corso_mezzo in
                                mezzo_attivita.DettaglioMezzo.CorsiAssociati)
                        {
                            // Vehicle courses merge by FK_Corso into this activity's course
                            // dictionary.
                            if (dictCorsiHelper.ContainsKey(corso_mezzo.FK_Corso))
                            {
                                CorsiReportHelper corsiHelper = dictCorsiHelper[corso_mezzo.FK_Corso];
                                corsiHelper.Provenienza +=
                                    $"\r\nAttività {attivita.descrizione} / Mezzo {mezzo_attivita.DettaglioMezzo.descrizione}";
                                dictCorsiHelper[corso_mezzo.FK_Corso] = corsiHelper;
                            }
                            else
                            {
                                CorsiReportHelper corsiHelper = new CorsiReportHelper();
                                corsiHelper.Descrizione = corso_mezzo.Corso.descrizione;
                                corsiHelper.Nome = corso_mezzo.Corso.nome;
                                corsiHelper.Periodicita =
                                    $"{corso_mezzo.Corso.periodicitaAnni} anni {corso_mezzo.Corso.PeriodicitaMesi} mesi {corso_mezzo.Corso.PeriodicitaGiorni} giorni";
                                corsiHelper.Provenienza =
                                    $"Attività {attivita.descrizione} / Mezzo {mezzo_attivita.DettaglioMezzo.descrizione}";
                                corsiHelper.Tipo = corso_mezzo.Corso.TipoCorso.descrizione;
                                dictCorsiHelper.Add(corso_mezzo.FK_Corso, corsiHelper);
                            }
                        }

                        #endregion
                    }

                    #endregion

                    #region luoghi_attivita

                    // Workplaces merged by id, then their risks and courses.
                    foreach (
                        attivita_elenco_luoghi luogo_attivita in
                            attivita.LstLuoghi)
                    {
                        if (dictLuoghiHelper.ContainsKey(
                            luogo_attivita.DettaglioLuogo.id))
                        {
                            LuoghiLavoroReportHelper luogoHelper =
                                dictLuoghiHelper[
                                    luogo_attivita.DettaglioLuogo.id];
                            luogoHelper.Provenienza +=
                                $"\r\nAttività {luogo_attivita.DettaglioAttivita.descrizione}";
                        }
                        else
                        {
                            LuoghiLavoroReportHelper luogoHelper = new LuoghiLavoroReportHelper()
                            {
                                Descrizione = luogo_attivita.DettaglioLuogo.descrizione,
                                Note = luogo_attivita.DettaglioLuogo.note,
                                Provenienza =
                                    $"Attività {luogo_attivita.DettaglioAttivita.descrizione}"
                            };
                            dictLuoghiHelper.Add(luogo_attivita.DettaglioLuogo.id, luogoHelper);
                        }

                        #region rischi_luoghi

                        foreach (
                            luoghi_lavoro_elenco_rischi rischi_luogo in
                                luogo_attivita.DettaglioLuogo.RischiAssociati)
                        {
                            // Workplace risks follow the same merge, labelled 'Luogo di lav.' in
                            // their origins.
                            if (dictRischi.ContainsKey(rischi_luogo.Rischio.id))
                            {
                                RischiReportHelper rischioHelper =
                                    dictRischi[rischi_luogo.Rischio.id];

                                if (rischioHelper.ValoreGradoRischio <
                                    rischi_luogo.GradoRischio.Probabilita.valore*
                                    rischi_luogo.GradoRischio.Danno.valore)
                                {
                                    rischioHelper.ValoreGradoRischio =
                                        rischi_luogo.GradoRischio.Probabilita.valore*
                                        rischi_luogo.GradoRischio.Danno.valore;
                                    rischioHelper.GradoRischio =
                                        $"{rischi_luogo.GradoRischio.Descrizione} (prob. {rischi_luogo.GradoRischio.Probabilita.livello} / danno {rischi_luogo.GradoRischio.Danno.livello})";
                                    rischioHelper.BackgroundColor =
                                        MediaColor.FromRgb(
                                            Convert.ToByte(rischi_luogo.GradoRischio.Color_R),
                                            Convert.ToByte(rischi_luogo.GradoRischio.Color_G),
                                            Convert.ToByte(rischi_luogo.GradoRischio.Color_B));
                                }

                                rischioHelper.Provenienza +=
                                    $"\r\nAttività {attivita.descrizione} / Luogo di lav. {luogo_attivita.DettaglioLuogo.descrizione}";

                                dictRischi[rischi_luogo.Rischio.id] = rischioHelper;
                            }
                            else
                            {
                                RischiReportHelper rischioHelper = new RischiReportHelper();
                                rischioHelper.Rischio = rischi_luogo.Rischio.nome;
                                rischioHelper.ValoreGradoRischio =
                                    rischi_luogo.GradoRischio.Probabilita.valore*
                                    rischi_luogo.GradoRischio.Danno.valore;
                                rischioHelper.GradoRischio =
                                    $"{rischi_luogo.GradoRischio.Descrizione} (prob. {rischi_luogo.GradoRischio.Probabilita.livello} / danno {rischi_luogo.GradoRischio.Danno.livello})";
                                rischioHelper.BackgroundColor =
                                    MediaColor.FromRgb(
                                        Convert.ToByte(rischi_luogo.GradoRischio.Color_R),
                                        Convert.ToByte(rischi_luogo.GradoRischio.Color_G),
                                        Convert.ToByte(rischi_luogo.GradoRischio.Color_B));
                                rischioHelper.Note = rischi_luogo.Note;
                                rischioHelper.Provenienza =
                                    $"Attività {attivita.descrizione} / Luogo di lav. {luogo_attivita.DettaglioLuogo.descrizione}";

                                dictRischi.Add(rischi_luogo.Rischio.id, rischioHelper);
                            }
                        }

                        #endregion

                        #region corsi_luoghi

                        foreach (
                            luoghi_lavoro_elenco_corsi corso_luogo in
                                luogo_attivita.DettaglioLuogo.CorsiAssociati)
                        {
                            // Workplace courses merge by FK_Corso.
                            if (dictCorsiHelper.ContainsKey(corso_luogo.FK_Corso))
                            {
                                CorsiReportHelper corsiHelper = dictCorsiHelper[corso_luogo.FK_Corso];
                                corsiHelper.Provenienza +=
                                    $"\r\nAttività {attivita.descrizione} / Luogo di lav. {luogo_attivita.DettaglioLuogo.descrizione}";
                                dictCorsiHelper[corso_luogo.FK_Corso] = corsiHelper;
                            }
                            else
                            {
                                CorsiReportHelper corsiHelper = new CorsiReportHelper();
                                corsiHelper.Descrizione = corso_luogo.Corso.descrizione;
                                corsiHelper.Nome = corso_luogo.Corso.nome;
                                corsiHelper.Periodicita =
                                    $"{corso_luogo.Corso.periodicitaAnni} anni {corso_luogo.Corso.PeriodicitaMesi} mesi {corso_luogo.Corso.PeriodicitaGiorni} giorni";
                                corsiHelper.Provenienza =
                                    $"Attività {attivita.descrizione} / Luogo di lav. {luogo_attivita.DettaglioLuogo.descrizione}";
                                corsiHelper.Tipo = corso_luogo.Corso.TipoCorso.descrizione;
                                dictCorsiHelper.Add(corso_luogo.FK_Corso, corsiHelper);
                            }
                        }

                        #endregion
                    }

                    #endregion

                    #region prodotti_chimici_attivita

                    // Chemical products merged by product id, then their risks and courses.
                    foreach (
                        attivita_elenco_prodotti_chimici prodotto_attivita in
                            attivita.LstProdottiChimici)
                    {
                        if (dictProdottiHelper.ContainsKey(
                            prodotto_attivita.ProdottoChimico.id))
                        {
                            ProdottiChimiciReportHelper prodHelper =
                                dictProdottiHelper[
                                    prodotto_attivita.ProdottoChimico.id];
                            prodHelper.Provenienza +=
                                $"\r\nAttività {prodotto_attivita.Attivita.descrizione}";
                            dictProdottiHelper[prodotto_attivita.ProdottoChimico.id] =
                                prodHelper;
                        }
                        else
                        {
                            ProdottiChimiciReportHelper prodHelper =
                                new ProdottiChimiciReportHelper()
                                {
                                    Descrizione = prodotto_attivita.ProdottoChimico.descrizione,
                                    Note = prodotto_attivita.ProdottoChimico.note,
                                    Provenienza =
                                        $"Attività {prodotto_attivita.Attivita.descrizione}"
                                };
                            dictProdottiHelper.Add(prodotto_attivita.ProdottoChimico.id,
                                prodHelper);
                        }

                        #region rischi_prodotti

                        foreach (
                            prodotti_chimici_elenco_rischi rischi_prodotto in
                                prodotto_attivita.ProdottoChimico.RischiAssociati)
                        {
                            // Product risks follow the same merge, labelled 'Prod. chimico' in
                            // their origins.
                            if (dictRischi.ContainsKey(rischi_prodotto.Rischio.id))
                            {
                                RischiReportHelper rischioHelper =
                                    dictRischi[rischi_prodotto.Rischio.id];

                                if (rischioHelper.ValoreGradoRischio <
                                    rischi_prodotto.GradoRischio.Probabilita.valore*
                                    rischi_prodotto.GradoRischio.Danno.valore)
                                {
                                    rischioHelper.ValoreGradoRischio =
                                        rischi_prodotto.GradoRischio.Probabilita.valore*
                                        rischi_prodotto.GradoRischio.Danno.valore;
                                    rischioHelper.GradoRischio =
                                        $"{rischi_prodotto.GradoRischio.Descrizione} (prob. {rischi_prodotto.GradoRischio.Probabilita.livello} / danno {rischi_prodotto.GradoRischio.Danno.livello})";
                                    rischioHelper.BackgroundColor =
                                        MediaColor.FromRgb(
                                            Convert.ToByte(rischi_prodotto.GradoRischio.Color_R),
                                            Convert.ToByte(rischi_prodotto.GradoRischio.Color_G),
                                            Convert.ToByte(rischi_prodotto.GradoRischio.Color_B));
                                }

                                rischioHelper.Provenienza +=
                                    $"\r\nAttività {attivita.descrizione} / Prod. chimico {prodotto_attivita.ProdottoChimico.descrizione}";

                                dictRischi[rischi_prodotto.Rischio.id] = rischioHelper;
                            }
                            else
                            {
                                RischiReportHelper rischioHelper = new RischiReportHelper();
                                rischioHelper.Rischio = rischi_prodotto.Rischio.nome;
                                rischioHelper.ValoreGradoRischio =
                                    rischi_prodotto.GradoRischio.Probabilita.valore*
                                    rischi_prodotto.GradoRischio.Danno.valore;
                                rischioHelper.GradoRischio =
                                    $"{rischi_prodotto.GradoRischio.Descrizione} (prob. {rischi_prodotto.GradoRischio.Probabilita.livello} / danno {rischi_prodotto.GradoRischio.Danno.livello})";
                                rischioHelper.BackgroundColor =
                                    MediaColor.FromRgb(
                                        Convert.ToByte(rischi_prodotto.GradoRischio.Color_R),
                                        Convert.ToByte(rischi_prodotto.GradoRischio.Color_G),
                                        Convert.ToByte(rischi_prodotto.GradoRischio.Color_B));
                                rischioHelper.Note = rischi_prodotto.Note;
                                rischioHelper.Provenienza =
                                    $"Attività {attivita.descrizione} / Prod. chimico {prodotto_attivita.ProdottoChimico.descrizione}";

                                dictRischi.Add(rischi_prodotto.Rischio.id, rischioHelper);
                            }
                        }

                        #endregion

                        #region corsi_prodotti

                        foreach (
                            prodotti_chimici_elenco_corsi corso_prodotto in
                                prodotto_attivita.ProdottoChimico.CorsiAssociati)
                        {
                            // Product courses merge by FK_Corso, the last course source for the
                            // activity.
                            if (dictCorsiHelper.ContainsKey(corso_prodotto.FK_Corso))
                            {
                                CorsiReportHelper corsiHelper = dictCorsiHelper[corso_prodotto.FK_Corso];
                                corsiHelper.Provenienza +=
                                    $"\r\nAttività {attivita.descrizione} / Prod. chimico {prodotto_attivita.ProdottoChimico.descrizione}";
                                dictCorsiHelper[corso_prodotto.FK_Corso] = corsiHelper;
                            }
                            else
                            {
                                CorsiReportHelper corsiHelper = new CorsiReportHelper();
                                corsiHelper.Descrizione = corso_prodotto.Corso.descrizione;
                                corsiHelper.Nome = corso_prodotto.Corso.nome;
                                corsiHelper.Periodicita =
                                    $"{corso_prodotto.Corso.periodicitaAnni} anni {corso_prodotto.Corso.PeriodicitaMesi} mesi {corso_prodotto.Corso.PeriodicitaGiorni} giorni";
                                corsiHelper.Provenienza =
                                    $"Attività {attivita.descrizione} / Prod. chimico {prodotto_attivita.ProdottoChimico.descrizione}";
                                corsiHelper.Tipo = corso_prodotto.Corso.TipoCorso.descrizione;
                                dictCorsiHelper.Add(corso_prodotto.FK_Corso, corsiHelper);
                            }
                        }

                        #endregion
                    }

                    #endregion

                    #region procedure_attivita

                    // Procedures merged by procedure id. They carry no risks or courses.
                    foreach (
                        attivita_elenco_procedure procedura_attivita in
                            attivita.LstProcedure)
                    {
                        if (dictProcedureHelper.ContainsKey(
                            procedura_attivita.DettaglioProcedura.id))
                        {
                            ProcedureHelperClass proceHelper =
                                dictProcedureHelper[
                                    procedura_attivita.DettaglioProcedura.id];
                            proceHelper.Provenienza +=
                                $"\r\nAttività {procedura_attivita.DettaglioAttivita.descrizione}";
                            dictProcedureHelper[procedura_attivita.DettaglioProcedura.id] =
                                proceHelper;
                        }
                        else
                        {
                            ProcedureHelperClass proceHelper = new ProcedureHelperClass()
                            {
                                Descrizione = procedura_attivita.DettaglioProcedura.descrizione,
                                Nome = procedura_attivita.DettaglioProcedura.nome,
                                Provenienza =
                                    $"Attività {procedura_attivita.DettaglioAttivita.descrizione}"
                            };
                            dictProcedureHelper.Add(procedura_attivita.DettaglioProcedura.id,
                                proceHelper);
                        }
                    }

                    #endregion

                    // The dictionaries are copied into the helper's lists in enumeration order.
                    // GeneraReport prints and flattens them in that order.
                    foreach (KeyValuePair<int, RischiReportHelper> rischio in dictRischi)
                    {
                        attivitaHelper.LstRischi.Add(rischio.Value);
                    }
                    foreach (KeyValuePair<int, CorsiReportHelper> corso in dictCorsiHelper)
                    {
                        attivitaHelper.LstCorsi.Add(corso.Value);
                    }
                    foreach (KeyValuePair<int, CompetenzeReportHelper> compe in dictCompetenzeHelper)
                    {
                        attivitaHelper.LstCompetenze.Add(compe.Value);
                    }
                    foreach (KeyValuePair<int, MezziReportHelper> mezzo in dictMezziHelper)
                    {
                        attivitaHelper.LstMezzi.Add(mezzo.Value);
                    }
                    foreach (
                        KeyValuePair<int, AttrezzatureReportHelper> attrez in
                            dictAttrezzatureHelper)
                    {
                        attivitaHelper.LstAttrezzature.Add(attrez.Value);
                    }
                    foreach (KeyValuePair<int, LuoghiLavoroReportHelper> luogo in dictLuoghiHelper)
                    {
                        attivitaHelper.LstLuoghiLavoro.Add(luogo.Value);
                    }
                    foreach (
                        KeyValuePair<int, ProdottiChimiciReportHelper> prod in dictProdottiHelper)
                    {
                        attivitaHelper.LstProdottiChimici.Add(prod.Value);
                    }
                    foreach (
                        KeyValuePair<int, ProcedureHelperClass> proce in
                            dictProcedureHelper)
                    {
                        attivitaHelper.LstProcedure.Add(proce.Value);
                    }

                    // Added only after every list is filled, so an exception part-way through
                    // omits this activity.
                    lstRet.Add(attivitaHelper);
                }
            }
            catch (Exception e)
            {
                // The error is reported, and the activities completed before it are returned.
                HandleError(this, "Errore estrazione dati attività", e);
            }

            return lstRet;
        }

        #endregion

        #region Properties

        /// <summary>
        /// True when a mode is on and its list has at least one ticked item. With both modes on,
        /// either list is enough: activities on with none ticked and roles on with two ticked gives
        /// true. The caches are read directly, and when a mode is on while its cache is null, Count
        /// throws ArgumentNullException.
        /// </summary>
        private bool CanGeneraReport
        {
            get
            {
                if (_esportazioneAttivita && _lstAttivita.Count(x => x.Selezionata) > 0)
                    return true;
                else if (_esportazioneMansioni && _lstMansioni.Count(x => x.Selezionata) > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Releases the subscription taken in the constructor, then runs the base cleanup.
        /// </summary>
        public override void CleanupBeforeClose()
        {
            ModelGlobals.Instance.UnSubscribeDocumentoRischioChangedNotification(this);
            base.CleanupBeforeClose();
        }

        /// <summary>
        /// Drops both caches and raises change notifications for the two list properties. Bound
        /// views then read the getters again, which query the context anew.
        /// </summary>
        public void DocumentoRischioChanged()
        {
            _lstAttivita = null;
            _lstMansioni = null;
            OnPropertyChanged(this.NameOf(p => p.LstAttivita));
            OnPropertyChanged(this.NameOf(p => p.LstMansioni));
        }

        /// <summary>
        /// Raises change notification on each set, even when the value is unchanged.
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

        public string BusyMessage
        {
            get { return _busyMessage; }
            set
            {
                _busyMessage = value;
                OnPropertyChanged(this.NameOf(p => p.BusyMessage));
            }
        }

        /// <summary>
        /// Also notifies LstAttivitaVisibility, because that property is computed from this flag
        /// and has no setter of its own.
        /// </summary>
        public Boolean EsportazioneAttivita
        {
            get { return _esportazioneAttivita; }
            set
            {
                _esportazioneAttivita = value;
                OnPropertyChanged(this.NameOf(p => p.EsportazioneAttivita));
                OnPropertyChanged(this.NameOf(p => p.LstAttivitaVisibility));
            }
        }

        /// <summary>
        /// Shows the activity list only while activity export is on, and collapses it otherwise so
        /// it takes no layout space.
        /// </summary>
        public Visibility LstAttivitaVisibility
        {
            get
            {
                if (_esportazioneAttivita)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Also notifies LstMansioniVisibility, which is computed from this flag.
        /// </summary>
        public Boolean EsportazioneMansioni
        {
            get { return _esportazioneMansioni; }
            set
            {
                _esportazioneMansioni = value;
                OnPropertyChanged(this.NameOf(p => p.EsportazioneMansioni));
                OnPropertyChanged(this.NameOf(p => p.LstMansioniVisibility));
            }
        }

        /// <summary>
        /// Each mode property sets the other to the opposite value and notifies both, so the two
        /// always disagree. For example, setting EstraiVersioneDati to true makes
        /// EstraiVersioneDocumento false, and GeneraReport then takes the data branches.
        /// </summary>
        public Boolean EstraiVersioneDocumento
        {
            get { return _estraiVersioneDocumento; }
            set
            {
                _estraiVersioneDocumento = value;
                _estraiVersioneDati = !value;
                OnPropertyChanged(this.NameOf(p => p.EstraiVersioneDocumento));
                OnPropertyChanged(this.NameOf(p => p.EstraiVersioneDati));
            }
        }

        /// <summary>
        /// Mirror of EstraiVersioneDocumento, kept for binding. GeneraReport never reads it.
        /// </summary>
        public Boolean EstraiVersioneDati
        {
            get { return _estraiVersioneDati; }
            set
            {
                _estraiVersioneDati = value;
               _estraiVersioneDocumento = !value;
                OnPropertyChanged(this.NameOf(p => p.EstraiVersioneDocumento));
                OnPropertyChanged(this.NameOf(p => p.EstraiVersioneDati));
            }
        }

        /// <summary>
        /// Role-list counterpart of LstAttivitaVisibility, driven by EsportazioneMansioni.
        /// </summary>
        public Visibility LstMansioniVisibility
        {
            get
            {
                if (_esportazioneMansioni)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Lazy: the first read after construction, or after DocumentoRischioChanged, queries the
        /// repository through the view model's context. Later reads return the cached list, which
        /// is the one the export reads the ticks from.
        /// </summary>
        public IList<attivita> LstAttivita
        {
            get
            {
                if(_lstAttivita == null)
                {
                    _lstAttivita = VallaTix.DAL.Repository.Anagrafiche.AttivitaRepository.Get(db, true);
                }
                return _lstAttivita;
            }
        }

        /// <summary>
        /// Only roles with attivo set are kept. ToList fixes the list, so the same role objects are
        /// returned on each read, ticked in the view and read by EsportaMansioni.
        /// </summary>
        public IList<mansioni> LstMansioni
        {
            get
            {
                if(_lstMansioni==null)
                    _lstMansioni = MansioniRepository.Get(db).Where(x => x.attivo).ToList();
                return _lstMansioni;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Runs GeneraReport, which is async void, so the command returns before the report is
        /// built. CanExecute is CanGeneraReport.
        /// </summary>
        public ICommand GeneraReportCommand
        {
            get
            {
                return _generaReportCommand ??
                       (_generaReportCommand = new RelayCommand(param => GeneraReport(), param => CanGeneraReport));
            }
        }

        /// <summary>
        /// The section flags are plain properties with no change notification. Their values are
        /// read when GeneraReport's queued work runs.
        /// </summary>
        public bool EstraiRischi
        {
            get { return _estraiRischi; }
            set { _estraiRischi = value; }
        }

        public bool EstraiIncarichi
        {
            get { return _estraiIncarichi; }
            set { _estraiIncarichi = value; }
        }

        public bool EstraiCorsi
        {
            get { return _estraiCorsi; }
            set { _estraiCorsi = value; }
        }

        public bool EstraiLuoghiLavoro
        {
            get { return _estraiLuoghiLavoro; }
            set { _estraiLuoghiLavoro = value; }
        }

        public bool EstraiProcedure
        {
            get { return _estraiProcedure; }
            set { _estraiProcedure = value; }
        }
        public bool EstraiCompetenze
        {
            get { return _estraiCompetenze; }
            set { _estraiCompetenze = value; }
        }

        public bool EstraiAttrezzature
        {
            get { return _estraiAttrezzature; }
            set { _estraiAttrezzature = value; }
        }

        public bool EstraiMezzi
        {
            get { return _estraiMezzi; }
            set { _estraiMezzi = value; }
        }

        public bool EstraiProdottiChimici
        {
            get { return _estraiProdottiChimici; }
            set { _estraiProdottiChimici = value; }
        }

        public bool EstraiDPI
        {
            get { return _estraiDPI; }
            set { _estraiDPI = value; }
        }


        #endregion

    }

}
