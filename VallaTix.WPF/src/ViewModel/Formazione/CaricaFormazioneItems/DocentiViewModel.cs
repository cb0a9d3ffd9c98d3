/*
 * Lists and edits the teachers linked to the training event that the parent
 * CaricaFormazioneViewModel has current, working in a context handed in by its creator. The list
 * is loaded from the repository at construction and reloaded whenever the parent raises a change
 * of CurrentEvento. New opens a modal pick list that shares the same context. When the pick list
 * reports its selection, each ticked teacher becomes a link to the current event, is passed to the
 * repository and is added to the list. Save, delete and undo act on that shared context, and a
 * read-only flag fixed at construction disables every command.
 */
using System;
using System.Windows;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using System.Collections.ObjectModel;
using VallaTix.DAL.Repository;
using EVNODOR.WPFUtils.Common;
using System.Windows.Input;
using EVNODOR.Commons.ExtensionMethods;
using VallaTix.WPF.ViewModel.Popup;
using VallaTix.WPF.View.Popup;
using System.ComponentModel;
using System.Linq;

namespace VallaTix.WPF.ViewModel.Formazione.CaricaFormazioneItems
{
    public class DocentiViewModel : ViewModelBase
    {
        /// <summary>
        /// Passed in at construction and also given to the pick list, so SaveChanges here commits
        /// every pending change in this context, including changes made by the pick list.
        /// </summary>
        TELLEZAModel _db = null;
        CaricaFormazioneViewModel _parent = null;

        evento_formazione_elenco_docenti _currentDocente = null;
        bool _isSelected;
        ObservableCollection<evento_formazione_elenco_docenti> _lstDocenti;
        RelayCommand _newCommand;
        RelayCommand _saveCommand;
        RelayCommand _deleteCommand;
		RelayCommand _undoCommand;

		/// <summary>
		/// Set once in the constructor; each command's CanExecute checks it.
		/// </summary>
		bool _isReadOnly;

        public DocentiViewModel(TELLEZAModel db, CaricaFormazioneViewModel parent, bool isReadOnly)
        {
            _db = db;
            _parent = parent;
            // The subscription keeps the teacher list in step with the event selected in the
            // parent.
            _parent.PropertyChanged += _parent_PropertyChanged;
            
			_isReadOnly = isReadOnly;

            // Loads the list now in case the parent already has an event current.
            RefreshDocenti();
        }

        void New()
        {
            try
            {
                Popup.DocentiViewModel popupVM = new Popup.DocentiViewModel(_db);
                DocentiView popupV = new DocentiView();

                // Hooked before ShowDialog because ShowDialog blocks until the window closes. The
                // selection is handled while the dialog is open, and that handler closes it.
                popupVM.SelezioneCompletata += popupVM_SelezioneCompletata;

                popupV.DataContext = popupVM;
                popupV.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore aggiunta docenti all'evento", ex);
            }
        }

        void popupVM_SelezioneCompletata(object sender, EventArgs e)
        {
            try
            {
                // For any other sender, as yields null, the read of vm.LstDocenti below then
                // throws, and the exception ends in the catch.
                Popup.DocentiViewModel vm = sender as Popup.DocentiViewModel;
                foreach (docenti doc in vm.LstDocenti.Where(x => x.IsSelected))
                {
                    // Each link is tied through navigation properties to the parent's current
                    // event and to the chosen teacher. No SaveChanges is called in this handler.
                    evento_formazione_elenco_docenti docentePartecipanteEvento = new evento_formazione_elenco_docenti() { EventoFormazione = _parent.CurrentEvento, DettaglioDocente = doc };
                    EventiFormazioneRepository.AggiungiDocente(_db, docentePartecipanteEvento);
                    LstDocenti.Add(docentePartecipanteEvento);
                }

                // Reached only if every teacher was added. On an error the dialog stays open, and
                // teachers added before the error stay in the list.
                vm.Chiudi();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore aggiunta docenti all'evento", ex);
            }
        }

        void _parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == _parent.NameOf(p => p.CurrentEvento))
            {
                RefreshDocenti();
            }
        }

        private void RefreshDocenti()
        {
            try
            {
                // With no current event in the parent, the list keeps its previous value, which is
                // null if nothing was loaded yet.
                if (_parent != null && _parent.CurrentEvento != null)
                {
                    // The collection is replaced rather than refilled, so the setter's
                    // notification makes the view bind the new one.
                    LstDocenti = new ObservableCollection<evento_formazione_elenco_docenti>(EventiFormazioneRepository.GetDocentiEvento(_db, _parent.CurrentEvento.id));
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore caricamento docenti partecipanti all'evento di formazione", ex);
            }        
        }        

        void Save()
        {
            try
            {
                // Commits all pending changes in the shared context, not only those of
                // CurrentDocente.
                _db.SaveChanges();
                this.CurrentDocente = null;
                ShowInfo("Dati salvati correttamente");
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio dati", ex);
            }
        }

        void Delete()
        {
            try
            {
                if (AskQuestion("Rimuovere il docente selezionato dall'evento di formazione?") == MessageBoxResult.Yes)
                {
                    EventiFormazioneRepository.RimuoviDocente(_db, _currentDocente);
                    _db.SaveChanges();
                    // The list and the selection change only after SaveChanges succeeds; on
                    // failure the link stays listed and selected.
                    LstDocenti.Remove(_currentDocente);
                    CurrentDocente = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione docente", ex);
            }        
        }

        void Undo()
        {
            try
            {
                // db.Undo is applied to the selected link's entity, and the selection is cleared
                // afterwards.
                _db.Undo(_currentDocente);
                CurrentDocente = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche", ex);
            }            
        }

        public CaricaFormazioneViewModel Parent
        {
            get { return _parent; }
        }

        public ObservableCollection<evento_formazione_elenco_docenti> LstDocenti
        {
            get { return _lstDocenti; }
            set
            {
                _lstDocenti = value;
                OnPropertyChanged(this.NameOf(p => p.LstDocenti));
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged(this.NameOf(p => p.IsSelected));
            }
        }

        public evento_formazione_elenco_docenti CurrentDocente
        {
            get { return _currentDocente; }
            set
            {
                _currentDocente = value;

                OnPropertyChanged(this.NameOf(p => p.CurrentDocente));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public bool FieldsEnabled
        {
            get { return _currentDocente != null; }
        }

        #region Commands
        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    // New needs no selection, only write access.
                    _newCommand = new RelayCommand(param => this.New(), param => !_isReadOnly);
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
                    _saveCommand = new RelayCommand(param => this.Save(), param => _currentDocente != null && !_isReadOnly);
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
                    _deleteCommand = new RelayCommand(param => this.Delete(), param => _currentDocente != null && !_isReadOnly);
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
					_undoCommand = new RelayCommand(param => this.Undo(), param => _currentDocente != null && !_isReadOnly);
				}
				return _undoCommand;
			}
		}
        #endregion
    }
}
