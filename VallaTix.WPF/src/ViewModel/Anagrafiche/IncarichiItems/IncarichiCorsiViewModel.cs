using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using EVNODOR.Commons.ExtensionMethods;

namespace VallaTix.WPF.ViewModel.Anagrafiche.IncarichiItems
{
    /// <summary>
    /// Editor for the training courses linked to the parent's current assignment.
    /// </summary>
    public class IncarichiCorsiViewModel : ViewModelBase
    {
        #region Fields

        private TELLEZAModel _db;
        private IncarichiViewModel _parent;
        private incarichi_elenco_corsi _currentItem;
        private bool _isSelected;
        private IList<corsi> _lstItems;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        
        #endregion

        #region Constructors

        public IncarichiCorsiViewModel(TELLEZAModel db, IncarichiViewModel parent)
        {
            _db = db;

            _parent = parent;
            _parent.PropertyChanged += _parent_PropertyChanged;
        }

        void _parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Switching assignment drops the cached list so the grid reloads it for the new
            // assignment.
            if (e.PropertyName == _parent.NameOf(p => p.CurrentIncarico))
            {
                _lstCorsiAssociati = null;
                OnPropertyChanged(this.NameOf(p => p.LstCorsiAssociati));    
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
                CurrentItem = new incarichi_elenco_corsi
                {
                    DettaglioIncarico = _parent.CurrentIncarico
                };
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore associazione nuovo corso all'incarico", ex);
            }
        }

        /// <summary>
        /// Salva l'oggetto corrente nel database
        /// </summary>
        private void Save()
        {
            try
            {
                if (_currentItem.IsValid())
                {
                    // An id of 0 marks a new link, which is added to the context and to the grid.
                    // Existing links are only updated by SaveChanges.
                    if (CurrentItem.id == 0)
                    {
                        IncarichiRepository.AggiungiCorso(_db, _currentItem);

                        // If the parent has no current assignment, LstCorsiAssociati is null and
                        // this throws into HandleError. If saving throws, the new item stays in the
                        // context and selected, so it can be corrected and saved again; the guard
                        // keeps it listed once.
                        if (!LstCorsiAssociati.Contains(_currentItem)) LstCorsiAssociati.Add(_currentItem);
                    }

                    _db.SaveChanges();

                    CurrentItem = null;

                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio corso incarico", ex);
            }
        }

        /// <summary>
        /// Elimina l'oggetto corrente dal database
        /// </summary>
        private void Delete()
        {
            try
            {
                if (AskQuestion("Rimuovere la corso selezionato dall'incarico?") == MessageBoxResult.Yes)
                {
                        IncarichiRepository.RimuoviCorso(_db, _currentItem);

                        _db.SaveChanges();

                        LstCorsiAssociati.Remove(_currentItem);

                        CurrentItem = null;
                    }

            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione corso incarico", ex);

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
                _db.Undo(_currentItem);

                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche corso incarico", ex);
            }
        }

        #endregion

        #region Properties Bound

        /// <summary>
        /// Restituisce il viewmodel superiore
        /// </summary>
        public IncarichiViewModel Parent
        {
            get { return _parent; }
        }

        private ObservableCollection<incarichi_elenco_corsi> _lstCorsiAssociati;
        public ObservableCollection<incarichi_elenco_corsi> LstCorsiAssociati
        {
            get
            {
                // Returns null, without caching, while no assignment is selected.
                if (_lstCorsiAssociati == null && _parent.CurrentIncarico != null)
                {
                    _lstCorsiAssociati = new ObservableCollection<incarichi_elenco_corsi>(IncarichiRepository.GetCorsi(_db, _parent.CurrentIncarico.id));
                }

                return _lstCorsiAssociati;
            }
        }

        /// <summary>
        /// Restituisce la lista dei corsi attivi
        /// </summary>
        public IList<corsi> LstItems
        {
            get
            {
                if (_lstItems == null)
                {
                    // Only active courses can be chosen. The list is loaded once for the life of
                    // this view model.
                    _lstItems = CorsiRepository.Get(_db).Where(x => x.attivo).ToList();
                }

                return _lstItems;
            }
        }

        /// <summary>
        /// Restituisce o imposta una value che indica se l'elemento è attualmente selezionato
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
        public incarichi_elenco_corsi CurrentItem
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
    }
}
