/*
 * Runs the main window. It keeps the open workspaces, tracks which one is current, and exposes
 * commands to open a workspace by feature code, print, and write to support. Opening a workspace
 * goes ViewWorkspace → AddWorkspace → Workspaces.Add, whose CollectionChanged handler subscribes
 * to RequestClose, and then to the CurrentWorkSpace setter, which asks the outgoing workspace
 * through ChangeWorkspace before switching. The class also loads risk assessment documents through
 * its own data model and writes the chosen document's id into the shared ModelGlobals.Instance.
 * SetMenuVisibility turns whatever ModelGlobals.Instance.LstPermessi holds when it is called into
 * the Visibility properties of the menu groups and items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Helpers;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository.Sicurezza;
using VallaTix.WPF.Helpers;
using Telerik.Windows.Controls;
using VallaTix.DAL;
using System.Deployment.Application;

namespace VallaTix.WPF.ViewModel
{
	/// <summary>
	/// Inherits from WorkspaceViewModel, which supplies OnPropertyChanged and HandleError as used
	/// here. This lets the main window be treated as a workspace itself.
	/// </summary>
	public class MainWindowViewModel : WorkspaceViewModel
	{
		/// <summary>
		/// Only the CurrentWorkSpace setter assigns this field. OnWorkspaceRequestClose reads it
		/// directly so that it skips the property getter.
		/// </summary>
		private WorkspaceViewModel _currentWorkSpace;
		private ObservableCollection<WorkspaceViewModel> _workspaces;
		private RelayCommand _viewWorkspaceCommand;
		private RelayCommand _printCurrentWorkspace;
		private RelayCommand _scriviAlSupportoCommand;
        /// <summary>
        /// A data model created in the constructor. In this class it is used only to load the risk
        /// assessment documents.
        /// </summary>
        private VallaTix.DAL.Model.TELLEZAModel db;
        /// <summary>
        /// Lazily filled cache behind LstDocValutazioneRischio. It stays null until the getter is
        /// first read.
        /// </summary>
        private IList<DocumentoValutazioneRischio> _lstDocValutazioneRischio;
        /// <summary>
        /// Backing field for the selected document. Every assignment through the property also
        /// updates the shared id in ModelGlobals.Instance.
        /// </summary>
        private DocumentoValutazioneRischio _currentDocumentoValutazioneRischio;

		public MainWindowViewModel()
		{
			// The status workspace is added and selected first. At that point _currentWorkSpace is
			// still null, so the setter switches without asking anyone.
			var mainworkspace = new MainStatusWindowViewModel();
			AddWorkspace(mainworkspace);
            // This is assigned after the first workspace is added. LstDocValutazioneRischio needs
            // it, so that list can only load correctly after the constructor has finished.
            db = ModelGlobals.Instance.GetNewDBModel();
		}


		public WorkspaceViewModel CurrentWorkSpace
		{
			get { return _currentWorkSpace; }
			set
			{
				// The change is announced before the veto check. If the outgoing workspace
				// refuses, a bound selector re-reads the getter and gets the old workspace back,
				// so its displayed selection returns to the one still current.
				this.OnPropertyChanged(this.NameOf(p => p.CurrentWorkSpace));
				// The switch happens only when there is no current workspace, or when the current
				// one agrees through ChangeWorkspace. Example: an editor returning false from
				// ChangeWorkspace keeps itself current, and the rest of the setter is skipped.
				if (_currentWorkSpace == null || (_currentWorkSpace != null && _currentWorkSpace.ChangeWorkspace()))
				{
					// The outgoing workspace is told it lost focus before the field changes, so it
					// still sees itself as current while it reacts.
					if (_currentWorkSpace != null)
						_currentWorkSpace.WorkSpaceUnselected();
					
					_currentWorkSpace = value;

					// A null value is accepted. It leaves no workspace selected and skips every
					// call on the new one.
					if (_currentWorkSpace != null)
						_currentWorkSpace.WorkSpaceSelected();

					// Raised again now that the field holds the new value, so bindings read the
					// workspace that is actually current.
					this.OnPropertyChanged(this.NameOf(p => p.CurrentWorkSpace));

					// The refresh comes last, after the workspace is marked selected and the UI
					// has been notified.
					if (_currentWorkSpace != null)
						_currentWorkSpace.RefreshWorkspace();
				}
			}
		}

		public ObservableCollection<WorkspaceViewModel> Workspaces
		{
			get
			{
				// The collection is created on first access, and the handler is attached at that
				// moment. Every later Add or Remove therefore passes through OnWorkspacesChanged.
				if (_workspaces == null)
				{
					_workspaces = new ObservableCollection<WorkspaceViewModel>();
					_workspaces.CollectionChanged += OnWorkspacesChanged;
				}
				return _workspaces;
			}
		}

		void OnWorkspacesChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Each added workspace gets its RequestClose event wired to this view model. Without
			// this, a workspace's own close action would have no effect on the list.
			if (e.NewItems != null && e.NewItems.Count != 0)
				foreach (WorkspaceViewModel workspace in e.NewItems)
					workspace.RequestClose += OnWorkspaceRequestClose;

			// Removed workspaces are unsubscribed, so a disposed workspace no longer reaches
			// OnWorkspaceRequestClose.
			if (e.OldItems != null && e.OldItems.Count != 0)
				foreach (WorkspaceViewModel workspace in e.OldItems)
					workspace.RequestClose -= OnWorkspaceRequestClose;
		}

		void OnWorkspaceRequestClose(object sender, EventArgs e)
		{
			// The sender is the workspace that asked to close. It may differ from the current one.
			var workspace = sender as WorkspaceViewModel;
			// The decision rests on the current workspace's ChangeWorkspace, not on the sender's.
			// If the current workspace refuses, the request is ignored and the sender stays open.
			if (_currentWorkSpace != null && _currentWorkSpace.ChangeWorkspace())
			{
				// Dispose runs before Remove. The Remove then raises CollectionChanged, which
				// detaches the RequestClose handler.
				workspace.Dispose();
				Workspaces.Remove(workspace);
			}
		}

		/// <summary>
		/// Looks the feature up by its code (CodiceFeature) and then builds the workspace from its
		/// class (Classe). When two entries share a code, the first one wins. Any failure is
		/// reported through HandleError and is not thrown to the command.
		/// </summary>
		public void ViewWorkspace(string featureCode)
		{
			try
			{

				// If no entry has this code, FirstOrDefault gives null. Reading Tipo on the next
				// line then throws, and the catch below reports it, so nothing is opened.
				var workspaceFeature = WorkspaceFeatureCode.LstWorkspaceFeatureCode
					.FirstOrDefault(x => x.CodiceFeature == featureCode);
				// A screen that may be open only once is selected again instead of opened twice.
				var aperto = Workspaces.FirstOrDefault(x => x != null && x.OpenOnce && x.GetType() == workspaceFeature.Tipo);
				if (aperto != null)
				{
					CurrentWorkSpace = aperto;
					return;
				}
				// This is reached only when no open workspace of exactly that type is marked
				// OpenOnce. A subclass instance does not count as a match because the type
				// comparison is exact.
				var workspace = WorkspaceHelper.GetWorkspaceByFeature(workspaceFeature.Classe);
				AddWorkspace(workspace);
			}
			catch (Exception ex)
			{
				base.HandleError(this, "Errore caricamento workspace", ex);
			}
		}

		public void AddWorkspace(WorkspaceViewModel workspace)
		{
			try
			{
				// Adding fires OnWorkspacesChanged first, so RequestClose is already wired before
				// the workspace is selected.
				Workspaces.Add(workspace);
				// If the current workspace vetoes the switch, the new workspace stays in the list
				// but is not selected.
				CurrentWorkSpace = workspace;
			}
			catch (Exception ex)
			{
				base.HandleError(this, "Errore aggiunta nuovo workspace", ex);
			}
		}

		public ICommand ViewWorkspaceCommand
		{
			get
			{
				if (_viewWorkspaceCommand == null)
					_viewWorkspaceCommand = new RelayCommand(param => ViewWorkspace((string)param));
				return _viewWorkspaceCommand;
			}
		}

		public ICommand PrintCurrentWorkspaceCommand
		{
			get
			{
				if (_printCurrentWorkspace == null)
					_printCurrentWorkspace = new RelayCommand(param => PrintCurrentWorkspace(), param => this.CurrentWorkSpace != null);
				return _printCurrentWorkspace;
			}

		}
		private void PrintCurrentWorkspace()
		{

		}

		public ICommand ScriviAlSupportoCommand
		{
			get
			{
                if (_scriviAlSupportoCommand == null)
				{
					// Created once and then reused, like the other commands in this class. The
					// command has no CanExecute condition.
					_scriviAlSupportoCommand = new RelayCommand(param => ScriviAlSupporto());
				}
				return _scriviAlSupportoCommand;
			}
		}
		/// <summary>
		/// Builds the subject from a fixed prefix plus the active workspace's DisplayName. For a
		/// workspace named "Dipendenti" it becomes "Segnalazione TELLEZA Management 2.0 - Funzione
		/// attiva: Dipendenti". Process.Start on a mailto URI hands it to the default mail client
		/// through the shell.
		/// </summary>
		private void ScriviAlSupporto()
		{

            var oggetto = "Segnalazione TELLEZA Management 2.0";
            // With no workspace selected, the subject is just the fixed prefix.
            if (CurrentWorkSpace != null)
            {
                oggetto += " - Funzione attiva: " + CurrentWorkSpace.DisplayName;
            }

            Process.Start(new ProcessStartInfo("mailto:helpdesk@support.example?subject=" + oggetto));
		}

        public string Versione
        {
            get
            {
                try
                {
                    // CurrentDeployment throws when the application was not started as a ClickOnce
                    // deployment. The catch below handles that case.
                    ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
                    return "Versione Corrente: " + ad.CurrentVersion;
                }
                catch (Exception)
                {
                    // This fallback text is shown for any failure, including a run started outside
                    // a ClickOnce installation.
                    return "Versione Corrente: Sviluppo?";
                }
            }
        }



        public string Utente
        {
            get
            {
                // Returns a fixed label. Nothing from the logged-in session is read here.
                return "Utente Corrente";
            }
        }

        #region SpecificViewModel

        #region DocumentoValutazioneRischio

        public IList<DocumentoValutazioneRischio> LstDocValutazioneRischio
        {
            get
            {
                if (_lstDocValutazioneRischio == null)
                {
                    // The list loads once, on first read, from db. It is sorted by FineValidita
                    // from latest to earliest, so the first element is the document whose validity
                    // ends last.
                    _lstDocValutazioneRischio = DocumentoValutazioneRischioRepository.Get(db, true).OrderByDescending(x => x.FineValidita).ToList();
                }

                return _lstDocValutazioneRischio;
            }
            set
            {
                // Replacing the list does not reset CurrentDocumentoValutazioneRischio and raises
                // no change notification.
                _lstDocValutazioneRischio = value;
            }
        }

        public DocumentoValutazioneRischio CurrentDocumentoValutazioneRischio
        {
            get
            {
                try
                {
                    // A default is chosen only when nothing is selected yet. With an empty list
                    // the field stays null and no id is written to ModelGlobals.
                    if (_currentDocumentoValutazioneRischio == null && LstDocValutazioneRischio.Count > 0)
                    {
                        _currentDocumentoValutazioneRischio = LstDocValutazioneRischio.FirstOrDefault();
                        // The default document's id is published to the shared
                        // ModelGlobals.Instance, where other code can read which document is
                        // current.
                        ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente = _currentDocumentoValutazioneRischio.id;
                    }
                }
                catch (Exception ex)
                {
                    // A failure while loading, such as in the repository call, is reported and not
                    // thrown. The getter then returns whatever the field holds, which may be null.
                    base.HandleError(this, "Errore caricamento documento di valutazione del rischio corrente", ex);
                }

                return _currentDocumentoValutazioneRischio;
            }
            set
            {
                // The assigned document replaces any default chosen by the getter.
                _currentDocumentoValutazioneRischio = value;
                // Every assignment updates the shared id, keeping ModelGlobals.Instance in step
                // with the selection.
                ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente = _currentDocumentoValutazioneRischio.id;
            }
        }

        #endregion

        #endregion

        #region menu visibility

        public void SetMenuVisibility()
        {
            // Each menu group starts Collapsed and becomes Visible if any of its items is granted.
            // Every item is set explicitly either way, so calling this again after the permissions
            // change gives a consistent result.
            AutorizzazioniVisibility = Visibility.Collapsed;
            // Count scans the whole permission list for each feature code. Any number of matching
            // entries above zero grants the item, so duplicate entries do no harm.
            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AUTH.Utenti") > 0)
            {
                AutorizzazioniVisibility = Visibility.Visible;
                UtentiVisibility = Visibility.Visible;
            }
            else
            {
                UtentiVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AUTH.GruppiFunzionali") > 0)
            {
                AutorizzazioniVisibility = Visibility.Visible;
                GruppiFunzionaliVisibility = Visibility.Visible;
            }
            else
            {
                GruppiFunzionaliVisibility = Visibility.Collapsed;
            }

            // Example: if LstPermessi holds only "AN.Mezzi", AnagraficheVisibility and
            // MezziVisibility end Visible and every other Anagrafiche item ends Collapsed.
            AnagraficheVisibility = Visibility.Collapsed;
            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.TitoliStudioViewModel") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                TitoliDiStudioVisibility = Visibility.Visible;
            }
            else
            {
                TitoliDiStudioVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.SitiViewModel") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                SitiEntiVisibility = Visibility.Visible;
            }
            else
            {
                SitiEntiVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.CompetenzeViewModel") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                CompetenzeVisibility = Visibility.Visible;
            }
            else
            {
                CompetenzeVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.QualificheViewModel") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                QualificheVisibility = Visibility.Visible;
            }
            else
            {
                QualificheVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.DipendentiViewModel") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                DipendentiVisibility = Visibility.Visible;
            }
            else
            {
                DipendentiVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.TipiCorsoViewModel") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                TipologieCorsoVisibility = Visibility.Visible;
            }
            else
            {
                TipologieCorsoVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.DocentiViewModel") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                DocentiVisibility = Visibility.Visible;
            }
            else
            {
                DocentiVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.CorsiViewModel") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                CorsiVisibility = Visibility.Visible;
            }
            else
            {
                CorsiVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.Attrezzature") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                AttrezzatureVisibility = Visibility.Visible;
            }
            else
            {
                AttrezzatureVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.Mezzi") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                MezziVisibility = Visibility.Visible;
            }
            else
            {
                MezziVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.ProdottiChimici") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                ProdottiChimiciVisibility = Visibility.Visible;
            }
            else
            {
                ProdottiChimiciVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.LuoghiLavoro") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                LuoghiLavoroVisibility = Visibility.Visible;
            }
            else
            {
                LuoghiLavoroVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.Incarichi") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                IncarichiVisibility = Visibility.Visible;
            }
            else
            {
                IncarichiVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.Attivita") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                AttivitaVisibility = Visibility.Visible;
            }
            else
            {
                AttivitaVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.Mansioni") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                MansioniVisibility = Visibility.Visible;
            }
            else
            {
                MansioniVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.ProbabilitaRischio") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                ProbabilitaRischioVisibility = Visibility.Visible;
            }
            else
            {
                ProbabilitaRischioVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.DannoRischio") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                DannoRischioVisibility = Visibility.Visible;
            }
            else
            {
                DannoRischioVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.Rischi") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                RischiVisibility = Visibility.Visible;
            }
            else
            {
                RischiVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.GradiRischio") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                GradiRischioVisibility = Visibility.Visible;
            }
            else
            {
                GradiRischioVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.DPI") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                DPIVisibility = Visibility.Visible;
            }
            else
            {
                DPIVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.Procedure") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                ProcedureVisibility = Visibility.Visible;
            }
            else
            {
                ProcedureVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.LuoghiVisiteEsami") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                LuoghiVisiteEsamiVisibility = Visibility.Visible;
            }
            else
            {
                LuoghiVisiteEsamiVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.Esami") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                TipologieEsamiVisibility = Visibility.Visible;
            }
            else
            {
                TipologieEsamiVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.VisiteMediche") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                TipologieVisiteVisibility = Visibility.Visible;
            }
            else
            {
                TipologieVisiteVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "AN.SorveglianzaSanitaria") > 0)
            {
                AnagraficheVisibility = Visibility.Visible;
                SorveglianzaSanitariaVisibility = Visibility.Visible;
            }
            else
            {
                SorveglianzaSanitariaVisibility = Visibility.Collapsed;
            }


            // The Sicurezza group follows the same rule: it is collapsed unless one of its two
            // codes is present.
            SicurezzaVisibility = Visibility.Collapsed;
            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "SIC.DocumentoValutazioneRischio") > 0)
            {
                SicurezzaVisibility = Visibility.Visible;
                DocumentoValutazioneRischioVisibility = Visibility.Visible;
            }
            else
            {
                DocumentoValutazioneRischioVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "SIC.EstrazioneRischi") > 0)
            {
                SicurezzaVisibility = Visibility.Visible;
                EstrazioneRischiVisibility = Visibility.Visible;
            }
            else
            {
                EstrazioneRischiVisibility = Visibility.Collapsed;
            }


            // The Formazione group follows the same rule over its three codes. It is the last
            // group set by this method.
            FormazioneVisibility = Visibility.Collapsed;
            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "FOR.CaricaFormazioneViewModel") > 0)
            {
                FormazioneVisibility = Visibility.Visible;
                EventiFormazioneVisibility = Visibility.Visible;
            }
            else
            {
                EventiFormazioneVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "FOR.SchedaFormazioneViewModel") > 0)
            {
                FormazioneVisibility = Visibility.Visible;
                SchedaFormazioneVisibility = Visibility.Visible;
            }
            else
            {
                SchedaFormazioneVisibility = Visibility.Collapsed;
            }

            if (ModelGlobals.Instance.LstPermessi.Count(x => x.FeatureCode == "FOR.ReportFormazioneViewModel") > 0)
            {
                FormazioneVisibility = Visibility.Visible;
                ReportFormazioneVisibility = Visibility.Visible;
            }
            else
            {
                ReportFormazioneVisibility = Visibility.Collapsed;
            }

        }
        #endregion
        #region menu item property
        /// <summary>
        /// These auto-properties raise no PropertyChanged of their own. Before SetMenuVisibility
        /// runs, each one holds the default Visibility value, Visible.
        /// </summary>
        public Visibility AutorizzazioniVisibility { get; set; }
        public Visibility UtentiVisibility { get; set; }
        public Visibility GruppiFunzionaliVisibility { get; set; }
        public Visibility AnagraficheVisibility { get; set; }
        public Visibility TitoliDiStudioVisibility { get; set; }
        public Visibility SitiEntiVisibility { get; set; }
        public Visibility CompetenzeVisibility { get; set; }
        public Visibility QualificheVisibility { get; set; }
        public Visibility DipendentiVisibility { get; set; }
        public Visibility TipologieCorsoVisibility { get; set; }
        public Visibility DocentiVisibility { get; set; }
        public Visibility CorsiVisibility { get; set; }
        public Visibility AttrezzatureVisibility { get; set; }
        public Visibility MezziVisibility { get; set; }
        public Visibility ProdottiChimiciVisibility { get; set; }
        public Visibility LuoghiLavoroVisibility { get; set; }
        public Visibility IncarichiVisibility { get; set; }
        public Visibility AttivitaVisibility { get; set; }
        public Visibility MansioniVisibility { get; set; }
        public Visibility ProbabilitaRischioVisibility { get; set; }
        public Visibility DannoRischioVisibility { get; set; }
        public Visibility RischiVisibility { get; set; }
        public Visibility GradiRischioVisibility { get; set; }
        public Visibility DPIVisibility { get; set; }
        public Visibility ProcedureVisibility { get; set; }
        public Visibility LuoghiVisiteEsamiVisibility { get; set; }
        public Visibility TipologieEsamiVisibility { get; set; }
        public Visibility TipologieVisiteVisibility { get; set; }
        public Visibility SorveglianzaSanitariaVisibility { get; set; }
        public Visibility SicurezzaVisibility { get; set; }
        public Visibility DocumentoValutazioneRischioVisibility { get; set; }
        public Visibility EstrazioneRischiVisibility { get; set; }
        public Visibility FormazioneVisibility { get; set; }
        public Visibility EventiFormazioneVisibility { get; set; }
        public Visibility SchedaFormazioneVisibility { get; set; }
        public Visibility ReportFormazioneVisibility { get; set; }
        #endregion


    }
}
