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
    /// Editor for the skills linked to the parent's current assignment.
    /// </summary>
    public class IncarichiCompetenzeViewModel : ViewModelBase
    {
        #region Fields

        private TELLEZAModel _db;
        private IncarichiViewModel _parent;
        private incarichi_elenco_competenze _currentItem;
        private bool _isSelected;
        private IList<competenze> _lstItems;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        
        #endregion

        #region Constructors

        public IncarichiCompetenzeViewModel(TELLEZAModel db, IncarichiViewModel parent)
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
                _lstCompetenzeAssociate = null;
                OnPropertyChanged(this.NameOf(p => p.LstCompetenzeAssociate));    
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
                // No document is set here, unlike the job-role risks: skill links belong to the
                // assignment only.
                CurrentItem = new incarichi_elenco_competenze
                {
                    DettaglioIncarico = _parent.CurrentIncarico,
                };
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore associazione nuova competenza all'incarico", ex);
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
                        IncarichiRepository.AggiungiCompetenza(_db, _currentItem);

                        // If the parent has no current assignment, LstCompetenzeAssociate is null
                        // and this throws into HandleError. If saving throws, the new item stays in
                        // the context and selected, so it can be corrected and saved again; the
                        // guard keeps it listed once.
                        if (!LstCompetenzeAssociate.Contains(_currentItem)) LstCompetenzeAssociate.Add(_currentItem);
                    }

                    _db.SaveChanges();

                    CurrentItem = null;

                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio competenza incarico", ex);
            }
        }

        /// <summary>
        /// Elimina l'oggetto corrente dal database
        /// </summary>
        private void Delete()
        {
            try
            {
                if (AskQuestion("Rimuovere la competenza selezionato dall'incarico?") == MessageBoxResult.Yes)
                {
                        IncarichiRepository.RimuoviCompetenza(_db, _currentItem);

                        _db.SaveChanges();

                        LstCompetenzeAssociate.Remove(_currentItem);

                        CurrentItem = null;
                    }

            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione competenza incarico", ex);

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
                HandleError(this, "Errore annullamento modifiche competenza incarico", ex);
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

        /// <summary>
        /// Restituisce la lista delle competenze attive
        /// </summary>
        public IList<competenze> LstItems
        {
            get
            {
                if (_lstItems == null)
                {
                    // Only active skills can be chosen. The list is loaded once for the life of
                    // this view model.
                    _lstItems = CompetenzeRepository.Get(_db, true).Where(x => x.attivo).ToList();
                }

                return _lstItems;
            }
        }


        private ObservableCollection<incarichi_elenco_competenze> _lstCompetenzeAssociate;
        public ObservableCollection<incarichi_elenco_competenze> LstCompetenzeAssociate
        {
            get
            {
                // Returns null, without caching, while no assignment is selected.
                if (_lstCompetenzeAssociate == null && _parent.CurrentIncarico != null)
                {
                    // Read from the repository, not from a navigation property on the assignment.
                    _lstCompetenzeAssociate = new ObservableCollection<incarichi_elenco_competenze>(IncarichiRepository.GetCompetenze(_db, _parent.CurrentIncarico.id));
                }

                return _lstCompetenzeAssociate;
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
        public incarichi_elenco_competenze CurrentItem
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
