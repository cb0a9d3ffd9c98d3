/*
 * Lets the user browse, create, edit and delete DPI records and, for the selected record, manage
 * its links to courses. The links shown are limited to the risk-assessment document currently set
 * in ModelGlobals. Every list and command works through one database context created with the view
 * model, so the objects shown in the grids are the ones SaveChanges writes. Selecting a record
 * through CurrentItem clears the selected course link and drops the cached link list, which is
 * rebuilt lazily from that record's CorsiAssociati. The view model registers for document-change
 * notifications when constructed and unregisters in CleanupBeforeClose; each change also rebuilds
 * the link list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using VallaTix.DAL.Repository.Anagrafiche;
using EVNODOR.Commons.ExtensionMethods;
using VallaTix.DAL.Interfaces;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class DPIViewModel : WorkspaceViewModel, INeedDocumentoRischioChangedNotifications
    {
        #region Fields

        ObservableCollection<dpi> _lstItems;
        dpi _currentItem;
        RelayCommand _newCommand;
        RelayCommand _saveCommand;
        RelayCommand _deleteCommand;
        RelayCommand _undoCommand;

        /// <summary>
        /// Cached links of the selected DPI for the current document. It is null until first read
        /// and is set back to null whenever the selection or the document changes.
        /// </summary>
        ObservableCollection<dpi_elenco_corsi> _lstCorsiAssociati;
        dpi_elenco_corsi _currentCorsoAssociato;
        IList<corsi> _lstCorsi;
        RelayCommand _newCorsoCommand;
        RelayCommand _saveCorsoCommand;
        RelayCommand _deleteCorsoCommand;
        RelayCommand _undoCorsoCommand;


        /// <summary>
        /// Context owned by this view model alone. The DPI list, the course lists, every add,
        /// delete and undo and every SaveChanges go through it, so any SaveChanges also writes
        /// every other pending change it holds.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        #endregion // Fields

        #region Constructors

        public DPIViewModel()
        {
            DisplayName = "DPI";
            OpenOnce = true;
            BackgroundColor = new System.Windows.Media.SolidColorBrush(App.AnagraficheBackColor);

            // Lets ModelGlobals call DocumentoRischioChanged; it is paired with the unsubscribe in
            // CleanupBeforeClose.
            ModelGlobals.Instance.SubscribeDocumentoRischioChangedNotification(this);
        }

        #endregion // Constructors

        #region private methods

        #region DPI

        private void New()
        {
            try
            {
                // The new DPI is only selected here. It enters the context and the list on the
                // first Save, while its id is still 0.
                CurrentItem = new dpi();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuovo DPI", ex);
            }
        }

        private void Save()
        {
            try
            {
                // When validation fails nothing is stored, no message is shown and the item stays
                // selected for correction.
                if (_currentItem.IsValid())
                {
                    if (CurrentItem.id == 0)
                    {
                        DpiRepository.Add(db, _currentItem);
                        // The new item joins the bound list before SaveChanges; the guard keeps it
                        // listed once when a failed save is retried.
                        if (!LstItems.Contains(_currentItem)) LstItems.Add(_currentItem);
                    }
                    // For an existing item no Add or state change is made; SaveChanges writes only
                    // the changes the context has recorded on it.
                    db.SaveChanges();
                    // Clearing the selection after success also clears the selected course link
                    // and the link list, through the CurrentItem setter.
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                // A new item that could not be stored leaves the context, so no later save inserts
                // it; it stays listed and selected, and the next Save adds it again.
                if (_currentItem.id == 0) { db.Undo(_currentItem); }
                HandleError(this, "Errore salvataggio DPI", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Any answer other than Yes leaves the item and the database untouched.
                if (AskQuestion("Eliminare il DPI selezionato?") == System.Windows.MessageBoxResult.Yes)
                {
                    // The database delete runs before the list removal, so a failed delete leaves
                    // the row in the grid; the catch reverts the deletion.
                    DpiRepository.Delete(db, _currentItem);
                    db.SaveChanges();
                    LstItems.Remove(_currentItem);
                    CurrentItem = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione DPI", ex);
                // Undo runs after the error message and also clears the selection.
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // The list is not reloaded after undoing, so the grid keeps holding the same
                // object.
                db.Undo(_currentItem);
                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche DPI", ex);
            }
        }

        #endregion

        #endregion // private methods

        #region DPI

        /// <summary>
        /// Returns the collection of available DPI.
        /// </summary>
        public ObservableCollection<dpi> LstItems
        {
            get
            {
                if (_lstItems == null)
                {
                    // Loaded once, on first read, through DpiRepository.Get with the flag false.
                    // After that, Save and Delete edit this collection by hand instead of
                    // reloading it.
                    _lstItems = new ObservableCollection<dpi>(DpiRepository.Get(db, false));
                }
                return _lstItems;
            }
        }

        public dpi CurrentItem
        {
            get
            {
                return _currentItem;
            }
            set
            {
                _currentItem = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));

                // Every selection change, including setting it to null, discards the cached course
                // list so it is rebuilt for the newly selected item, and drops the selected link,
                // which belongs to the previous item.
                CurrentCorsoAssociato = null;
                RefreshCorsiAssociati();
            }
        }

        public bool FieldsEnabled
        {
            get
            {
                // The CurrentItem setter raises the change for this property too, so editing
                // fields follow the selection.
                return CurrentItem != null;
            }
        }
        #endregion //DPI


        #region Commands

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    // New has no CanExecute, so it is always enabled and replaces the current
                    // selection without asking.
                    _newCommand = new RelayCommand((param) => this.New());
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
                    // Save, Delete and Undo are enabled only while a DPI is selected; the check
                    // reads the field each time the command is queried.
                    _saveCommand = new RelayCommand(
                        (param) => this.Save(),
                        (param) => _currentItem != null
                    );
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
                        (param) => this.Delete(),
                        (param) => _currentItem != null
                    );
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
                        (param) => this.Undo(),
                        (param) => _currentItem != null
                    );
                }
                return _undoCommand;
            }
        }
        #endregion // Commands


        #region Corsi in base al DocumentoValutazioneRischioCorrente

        public ObservableCollection<dpi_elenco_corsi> LstCorsiAssociati
        {
            get
            {
                // Stays null while no DPI is selected. Example: a DPI with links for documents 3
                // and 5, while the current document is 5, yields only the links of document 5.
                if (_lstCorsiAssociati == null && _currentItem != null)
                {
                    // The filter is applied only when the list is built. A later document change
                    // takes effect only after RefreshCorsiAssociati sets the cache back to null.
                    _lstCorsiAssociati = new ObservableCollection<dpi_elenco_corsi>(
                        _currentItem.CorsiAssociati.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente)
                    );
                }
                return _lstCorsiAssociati;
            }
        }

        public dpi_elenco_corsi CurrentCorsoAssociato
        {
            get
            {
                return _currentCorsoAssociato;
            }
            set
            {
                _currentCorsoAssociato = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentCorsoAssociato));
                OnPropertyChanged(this.NameOf(p => p.CorsoFieldsEnabled));

            }
        }

        public bool CorsoFieldsEnabled
        {
            get
            {
                // The CurrentCorsoAssociato setter raises the change for this property, so the
                // link fields follow the link selection.
                return CurrentCorsoAssociato != null;
            }
        }

        public IList<corsi> LstCorsi
        {
            get
            {
                if (_lstCorsi == null)
                {
                    // Lists the active courses ordered by name. The list is read once per view
                    // model and is not refreshed when the selection or the document changes.
                    _lstCorsi = CorsiRepository.Get(db).Where(x => x.attivo).OrderBy(x => x.nome).ToList();
                }
                return _lstCorsi;
            }

        }

        #endregion


        #region INeedDocumentoRischioChangedNotifications

        /// <summary>
        /// Called through the subscription made in the constructor. The selected DPI stays
        /// selected, and only its link list is rebuilt for the new document.
        /// </summary>
        public void DocumentoRischioChanged()
        {
            RefreshCorsiAssociati();
        }

        /// <summary>
        /// Nulling the cache and raising the change makes bindings read LstCorsiAssociati again,
        /// which rebuilds it from the current item and the current document.
        /// </summary>
        private void RefreshCorsiAssociati()
        {
            _lstCorsiAssociati = null;
            OnPropertyChanged(this.NameOf(p => p.LstCorsiAssociati));
        }

        public override void CleanupBeforeClose()
        {
            // Ends the registration made in the constructor before the base cleanup runs.
            ModelGlobals.Instance.UnSubscribeDocumentoRischioChangedNotification(this);
            base.CleanupBeforeClose();
        }
        #endregion





        #region Corsi in Relazione al DPI
        private void NewCorso()
        {
            try
            {
                // The link is tied to the current document and the selected DPI. It is not added
                // to the context or to the list until SaveCorso runs. NewCorsoCommand allows this
                // only while a DPI is selected.
                CurrentCorsoAssociato = new dpi_elenco_corsi()
                {
                    FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente,
                    DPI = CurrentItem 
                };
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore associazione nuovo corso", ex);
            }
        }

        private void SaveCorso()
        {
            try
            {
                // An invalid link is neither stored nor deselected, and no message is shown.
                if (_currentCorsoAssociato.IsValid())
                {
                    if (_currentCorsoAssociato.id == 0)
                    {
                        DpiRepository.AggiungiCorso(db, _currentCorsoAssociato);
                        // LstCorsiAssociati can be null only when no item is selected.
                        // SaveCorsoCommand requires CurrentItem, so it is non-null here.
                        // If saving throws, the new link stays in the context and selected, so it
                        // can be corrected and saved again; the guard keeps it listed once.
                        if (!LstCorsiAssociati.Contains(_currentCorsoAssociato)) LstCorsiAssociati.Add(_currentCorsoAssociato);
                    }
                    else
                    {
                        // An existing link is marked Modified, so SaveChanges writes all its
                        // columns even if the context recorded no change.
                        db.Entry(_currentCorsoAssociato).State = System.Data.Entity.EntityState.Modified;
                    }
                    db.SaveChanges();
                    CurrentCorsoAssociato = null;
                    // The confirmation appears only after SaveChanges succeeds; on failure
                    // HandleError reports the error and the link stays selected.
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio corso associato", ex);
            }
        }

        private void DeleteCorso()
        {
            try
            {
                if (AskQuestion("Eliminare l'associazione con il corso selezionato?") == System.Windows.MessageBoxResult.Yes)
                {
                    // DeleteCorsoCommand allows only links with an id above 0, so only stored
                    // links reach RimuoviCorso.
                    DpiRepository.RimuoviCorso(db, _currentCorsoAssociato);
                    db.SaveChanges();
                    // The row leaves the filtered list only after the database delete has
                    // succeeded.
                    LstCorsiAssociati.Remove(_currentCorsoAssociato);
                    CurrentCorsoAssociato = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione corso associato", ex);
                // A failed delete is followed by UndoCorso, which also clears the link selection.
                UndoCorso();
            }
        }

        private void UndoCorso()
        {
            try
            {
                // Undoing clears only the link selection; the selected DPI and its link list stay
                // as they are.
                db.Undo(_currentCorsoAssociato);
                CurrentCorsoAssociato = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche corso associato", ex);
            }
        }

        #endregion


        #region  Commands Corso

        public ICommand NewCorsoCommand
        {
            get
            {
                if (_newCorsoCommand == null)
                {
                    _newCorsoCommand = new RelayCommand(
                        (param) => this.NewCorso(),
                        (param) => CurrentItem != null
                        );
                }
                return _newCorsoCommand;
            }
        }

        public ICommand SaveCorsoCommand
        {
            get
            {
                if (_saveCorsoCommand == null)
                {
                    _saveCorsoCommand = new RelayCommand(
                        (param) => this.SaveCorso(),
                        (param) => CurrentItem != null && CurrentCorsoAssociato != null 
                    );
                }
                return _saveCorsoCommand;
            }
        }

        public ICommand UndoCorsoCommand
        {
            get
            {
                if (_undoCorsoCommand == null)
                {
                    _undoCorsoCommand = new RelayCommand(
                        (param) => this.UndoCorso(),
                        (param) => CurrentCorsoAssociato != null
                    );
                }
                return _undoCorsoCommand;
            }
        }

        public ICommand DeleteCorsoCommand
        {
            get
            {
                if (_deleteCorsoCommand == null)
                {
                    _deleteCorsoCommand = new RelayCommand(
                        (param) => this.DeleteCorso(),
                        (param) => CurrentItem != null && CurrentCorsoAssociato != null && CurrentCorsoAssociato.id > 0
                    );
                }
                return _deleteCorsoCommand;
            }
        }
        #endregion

    }
}
