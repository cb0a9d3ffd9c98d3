/*
 * Runs the screen for loading training events: it loads a list of events filtered by start date,
 * edits one selected event, and hands detail editing to five child view models. The constructor
 * reads the user's permission entry, builds the children on the same database context with the
 * same read-only flag, sets the default date range and starts an asynchronous load. New, Save,
 * Delete and Undo all act on CurrentEvento through that shared context. Setting CurrentEvento to
 * null disables the editing commands and switches back to the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Helpers;
using VallaTix.DAL.Model;
using System.Collections.ObjectModel;
using VallaTix.DAL.Repository;
using VallaTix.WPF.ViewModel.Formazione.CaricaFormazioneItems;

namespace VallaTix.WPF.ViewModel.Formazione
{
    public class CaricaFormazioneViewModel : WorkspaceViewModel
    {
        /// <summary>
        /// One context serves the whole screen and is handed to every child view model, so all of
        /// them work on the same tracked entities that Save and Delete commit here.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        private AllegatiViewModel _dettaglioAllegati;
        private CorsiViewModel _dettaglioCorsi;
        private ArgomentiViewModel _dettaglioArgomenti;
        private DipendentiViewModel _dettaglioDipendenti;
        private DocentiViewModel _dettaglioDocenti;

        private ObservableCollection<evento_formazione> _lstEventi;
        private IList<luoghi_visite_mediche_esami> _lstLuoghi;
        
        /// <summary>
        /// The selected event, or null when none is selected; null disables Save, Delete, Undo and
        /// the cost refresh, and makes FieldsEnabled false.
        /// </summary>
        private evento_formazione _currentEvento;
        private bool _isBusy;
        private bool _elencoSelected;
        private bool _dettaglioSelected;
        private DateTime? _dataInizio;
        private DateTime? _dataFine;
        /// <summary>
        /// Comes from the permission entry's ReadOnly flag and gates New, Save, Delete, Undo and
        /// the cost refresh; it keeps its default of false when no entry is found.
        /// </summary>
        private bool _isReadOnly;

        public CaricaFormazioneViewModel()
        {
            BackgroundColor = new SolidColorBrush(App.FormazioneBackColor);
            DisplayName = "Caricamento formazione";

            OpenOnce = true;

            var perms = ModelGlobals.Instance.LstPermessi.Find(x => x.FeatureCode == "FOR.CaricaFormazioneViewModel");
            if (perms != null)
                _isReadOnly = perms.ReadOnly;
            else
            {
                ShowError("Errore caricamento permessi utente");
                CloseCommand.Execute(null);
            }

            // Each child receives this instance and the read-only flag along with the shared
            // context, so its edits follow the same permission.
            DettaglioAllegati = new AllegatiViewModel(db,this, _isReadOnly);
            DettaglioCorsi = new CorsiViewModel(db, this, _isReadOnly);
            DettaglioDipendenti = new DipendentiViewModel(db, this, _isReadOnly);
            DettaglioDocenti = new DocentiViewModel(db, this, _isReadOnly);
            DettaglioArgomenti = new ArgomentiViewModel(db, this, _isReadOnly);

            // DataFine includes the current time of day, so the default range runs from midnight
            // on 1 January of this year up to now; an event whose data_inizio is later today is
            // left out.
            DataInizio = new DateTime(DateTime.Now.Year,1,1);
            DataFine = DateTime.Now;

            // CaricaEventi is async void, so the constructor returns before the list is filled and
            // LstEventi stays null until the load completes.
            CaricaEventi();
        }

        public AllegatiViewModel DettaglioAllegati
        {
            get { return _dettaglioAllegati; }
            set { _dettaglioAllegati = value; }
        }
        public CorsiViewModel DettaglioCorsi
        {
            get { return _dettaglioCorsi; }
            set { _dettaglioCorsi = value; }
        }
        public ArgomentiViewModel DettaglioArgomenti
        {
            get { return _dettaglioArgomenti; }
            set { _dettaglioArgomenti = value; }
        }
        public DipendentiViewModel DettaglioDipendenti
        {
            get { return _dettaglioDipendenti; }
            set { _dettaglioDipendenti = value; }
        }
        public DocentiViewModel DettaglioDocenti
        {
            get { return _dettaglioDocenti; }
            set { _dettaglioDocenti = value; }
        }

        #region Proprietà

        /// <summary>
        /// There is no setter, and each reload replaces the collection instead of refilling it, so
        /// the view learns of the new list only through the OnPropertyChanged call in CaricaEventi.
        /// </summary>
        public ObservableCollection<evento_formazione> LstEventi
        {
            get { return _lstEventi; }
        }
        /// <summary>
        /// Loaded on first read from the shared context, keeping only entries where attivo is true,
        /// and cached afterwards; places that change later are not seen by this instance.
        /// </summary>
        public IList<luoghi_visite_mediche_esami> LstLuoghi
        {
            get
            {
                if (_lstLuoghi == null)
                    _lstLuoghi = LuoghiRepository.Get(db).Where(x=>x.attivo).ToList();
                    
                return _lstLuoghi;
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
            get { return _elencoSelected;}
            set
            {
                _elencoSelected = value;
                OnPropertyChanged(this.NameOf(p=> p.ElencoSelected));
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
        /// FieldsEnabled is derived from this field, so its notification is raised here too. A null
        /// value switches to the list through ElencoSelected, but a non-null value does not select
        /// the detail tab; New does that itself.
        /// </summary>
        public evento_formazione CurrentEvento
        {
            get { return _currentEvento; }
            set
            {
                _currentEvento = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentEvento));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));

                if (_currentEvento == null)
                    ElencoSelected = true;
            }
        }
        
        public bool FieldsEnabled
        {
            get { return _currentEvento != null; }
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
        #endregion

        #region Command

        private RelayCommand _newCommand;
        /// <summary>
        /// Each command is created on first access and cached. Its predicate reads _isReadOnly and
        /// _currentEvento at the moment it is evaluated.
        /// </summary>
        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                    _newCommand = new RelayCommand(param => New(),
                        param => !_isReadOnly);
                return _newCommand;
            }
        }
        private RelayCommand _saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                    _saveCommand = new RelayCommand(param => Save(),
                        param => _currentEvento != null && !_isReadOnly);
                return _saveCommand;
            }
        }
        private RelayCommand _deleteCommand;
        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                    _deleteCommand = new RelayCommand(param => Delete(),
                        param => _currentEvento != null && !_isReadOnly);
                return _deleteCommand;

            }
        }
        private RelayCommand _undoCommand;
        public ICommand UndoCommand
        {
            get
            {
                if (_undoCommand == null)
                    _undoCommand = new RelayCommand(param => Undo(),
                        param => _currentEvento != null && !_isReadOnly);
                return _undoCommand;

            }
        }

        private RelayCommand _searchCommand;
        public ICommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                    _searchCommand = new RelayCommand(param => CaricaEventi());
                return _searchCommand;

            }
        }
       
        private RelayCommand _refreshCostoCommand;
        public ICommand RefreshCostoCommand
        {
            get
            {
                // Refreshing the cost also needs at least one course, so AggiornaCosto never runs
                // on an empty Corsi collection.
                if (_refreshCostoCommand == null)
                    _refreshCostoCommand = new RelayCommand(param => AggiornaCosto(),
                        param => _currentEvento != null && _currentEvento.Corsi.Count > 0 && !_isReadOnly);

                return _refreshCostoCommand;
            }
        }

        private RelayCommand _filtraCommand;
        public ICommand FiltraCommand
        {
            get
            {
                // Filtering and searching both run the same reload, using the current DataInizio
                // and DataFine.
                if (_filtraCommand == null)
                    _filtraCommand = new RelayCommand(param => CaricaEventi());
                return _filtraCommand;
            }
        }

        private RelayCommand _resetFiltroCommand;
        public ICommand ResetFiltroCommand
        {
            get
            {
                if (_resetFiltroCommand == null)
                    _resetFiltroCommand = new RelayCommand(param => ResetFiltro());
                return _resetFiltroCommand;
            }
        }
       
        #endregion

        /// <summary>
        /// The new event is only selected here and is not added to the context or to the list; Save
        /// does both once the event passes IsValid.
        /// </summary>
        private void New()
        {
            try
            {
                CurrentEvento = new evento_formazione();
                DettaglioSelected = true;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuovo evento formazione", ex);
            }
        }

       
        /// <summary>
        /// The query is queued on the current thread's dispatcher at Background priority, which
        /// lets the IsBusy change take effect first, but the query itself still runs on that same
        /// thread. Errors inside the queued work are handled there, and the outer catch covers the
        /// rest, because an async void method cannot pass exceptions to its caller.
        /// </summary>
        private async void CaricaEventi()
        {
            try
            {
                IsBusy = true;
                await Dispatcher.CurrentDispatcher.InvokeAsync(() =>
                {
                    try
                    {
                        var data = EventiFormazioneRepository.Get(db);

                        // Both bounds are compared against data_inizio, so an event is listed by
                        // its start date alone; when a bound is null, that side is left open.
                        if (DataInizio.HasValue)
                            data = data.Where(x => x.data_inizio >= DataInizio.Value);

                        if (DataFine.HasValue)
                            data = data.Where(x => x.data_inizio <= DataFine.Value);

                        // The field is assigned without raising a change notification. The view
                        // is told only after the await.
                        _lstEventi = new ObservableCollection<evento_formazione>(data);
                    }
                    catch (Exception ex)
                    {
                        HandleError(this, "Errore caricamento eventi formazione", ex);

                    }
                }, DispatcherPriority.Background);
                // Reached even when the inner catch handled an error; in that case _lstEventi
                // keeps its previous collection and the notification below simply shows it again.
                IsBusy = false;

                OnPropertyChanged(this.NameOf(p => p.LstEventi));
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore caricamento eventi formazione", ex);

            }
        }

        /// <summary>
        /// Only clears the bounds and does not reload; the next filter or search then loads every
        /// event the repository returns.
        /// </summary>
        private void ResetFiltro()
        {
            DataInizio = null;
            DataFine = null;
        }
        
        /// <summary>
        /// Recomputes the four planned totals from scratch as sums over the event's courses,
        /// skipping null values. For example, courses with costo_tot 100 and null give
        /// costo_tot_previsto 100, and a course whose costo_unitario is null adds nothing to that
        /// total. The new values change only the entity and are stored on the next Save.
        /// </summary>
        private void AggiornaCosto()
        {
            try
            {
                CurrentEvento.costo_tot_previsto = 0;
                CurrentEvento.costo_unitario_previsto = 0;
                CurrentEvento.costi_indiretti = 0;
                CurrentEvento.costo_interno = 0;
                foreach (var item in CurrentEvento.Corsi)
                {
                    if (item.DettaglioCorso.costo_tot != null)
                        CurrentEvento.costo_tot_previsto += item.DettaglioCorso.costo_tot.Value;
                    if (item.DettaglioCorso.costo_unitario != null)
                        CurrentEvento.costo_unitario_previsto += item.DettaglioCorso.costo_unitario.Value;
                    if (item.DettaglioCorso.costi_indiretti != null)
                        CurrentEvento.costi_indiretti += item.DettaglioCorso.costi_indiretti.Value;
                    if (item.DettaglioCorso.costo_interno != null)
                        CurrentEvento.costo_interno += item.DettaglioCorso.costo_interno.Value;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore aggiornamento costo previsto in base ai corsi", ex);

            }
        }

        private void Save()
        {
            try
            {
                if (_currentEvento.IsValid())
                {
                    // An id of 0 marks an event not yet saved. Only then is it added to the
                    // repository and to the list, so saving again after the key is assigned does
                    // not add it twice. If IsValid fails, nothing is saved and no message is shown
                    // here.
                    // If saving throws, the new event stays in the context and selected, so it can
                    // be corrected and saved again; the guard keeps it listed once.
                    if (CurrentEvento.id == 0)
                    {
                        EventiFormazioneRepository.Add(db, _currentEvento);
                        if (!LstEventi.Contains(_currentEvento)) LstEventi.Add(_currentEvento);
                    }

                    db.SaveChanges();
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio evento formazione", ex);
            }
        }

        /// <summary>
        /// Removing the entity from the repository and committing it are two separate steps. If the
        /// commit throws, the catch reverts the selected event and clears the selection.
        /// </summary>
        private void Delete()
        {
            try
            {
                if (AskQuestion("Eliminare l'anagrafica del corso selezionato?") == MessageBoxResult.Yes)
                {
                    EventiFormazioneRepository.Delete(db, _currentEvento);
                    db.SaveChanges();

                    // The event leaves the list only after SaveChanges succeeds, so a failed
                    // delete keeps it visible; Undo in the catch drops the pending flag.
                    LstEventi.Remove(_currentEvento);
                    CurrentEvento = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione evento formazione", ex);
                Undo();
            }
        }

        /// <summary>
        /// Asks the DAL to discard the pending changes of the selected event and then clears the
        /// selection, which brings the list back through the CurrentEvento setter. An unsaved new
        /// event was never added to the list, so it simply disappears.
        /// </summary>
        private void Undo()
        {
            try
            {
                DALExtensionMethods.Undo(db, _currentEvento);
                CurrentEvento = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche evento formazione", ex);
            }

        }
    }
}
