/*
 * Manages the attachments of the training event that is currently selected in the parent view
 * model, and reloads the list whenever the parent raises a change for CurrentEvento. One
 * CurrentAllegato is the edit target. New creates it linked to the current event, and the two
 * browse commands fill either its file bytes or its file path. Save adds it through the repository
 * when its id is 0 and then commits, Delete removes it, and Undo reverts it, and each of these
 * clears CurrentAllegato afterwards. Every repository call and SaveChanges goes through the
 * TELLEZAModel received from the caller, so a commit here also writes any other change that
 * context is tracking. Commands that modify data are disabled in read-only mode or when there is
 * no current attachment, while the two view commands need only a current attachment.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Diagnostics;
using EVNODOR.Commons.ExtensionMethods;
using System.Data.Entity;
using System.Windows;

namespace VallaTix.WPF.ViewModel.Formazione.CaricaFormazioneItems
{
    public class AllegatiViewModel : ViewModelBase
    {
        #region Private fields
        /// <summary>
        /// Context received from the constructor. Repository calls, SaveChanges and Undo all go
        /// through it, and it is not created or disposed here.
        /// </summary>
        private TELLEZAModel _db;
        /// <summary>
        /// Supplies CurrentEvento for loading and for new attachments, and its PropertyChanged
        /// event triggers RefreshAllegati.
        /// </summary>
        private CaricaFormazioneViewModel _parent;
        /// <summary>
        /// The attachment being edited. Null means nothing is selected, which makes FieldsEnabled
        /// false and disables every command.
        /// </summary>
        private evento_formazione_elenco_allegati _currentAllegato;
        private bool _isSelected;
        private ObservableCollection<evento_formazione_elenco_allegati> _lstAllegati;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        private RelayCommand _sfogliaAllegatoCommand;
        private RelayCommand _sfogliaPercorsoAllegatoCommand;
        private RelayCommand _visualizzaAllegatoCommand;
        private RelayCommand _visualizzaAllegatoDaPercorsoCommand;
        /// <summary>
        /// Fixed at construction. The CanExecute predicates read it, so New, Save, Delete, Undo and
        /// both browse commands stay disabled while it is true.
        /// </summary>
        private bool _isReadOnly;
        #endregion

        #region Constructors
        public AllegatiViewModel(TELLEZAModel db, CaricaFormazioneViewModel parent, Boolean isReadOnly)
        {
            _db = db;
            _parent = parent;
            // The property name is compared through NameOf, so only a change of CurrentEvento
            // reloads the list and other parent notifications are ignored.
            _parent.PropertyChanged += (s,e)=> { if (e.PropertyName == _parent.NameOf(p => p.CurrentEvento)) { RefreshAllegati(); } };
            _isReadOnly = isReadOnly;
            // Initial load. If the parent has no current event yet, LstAllegati stays null until
            // one is set.
            RefreshAllegati();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Records only the chosen file's full path and leaves the stored bytes untouched. Unlike
        /// SfogliaAllegato, it always overwrites the description.
        /// </summary>
        private void SfogliaPercorsoAllegato()
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Multiselect = false;
                openFileDialog.DefaultExt = ".*";
                openFileDialog.Filter = "Tutti i files (.*)|*.*";
                if (openFileDialog.ShowDialog() == true)
                {
                    this.CurrentAllegato.PercorsoAllegato = openFileDialog.FileName;
                    if (!String.IsNullOrWhiteSpace(this.CurrentAllegato.PercorsoAllegato))
                    {
                        // The description is the text after the last backslash, cut at its first
                        // dot. For example, "corso.sicurezza.pdf" becomes "corso".
                        this.CurrentAllegato.descrizione = this.CurrentAllegato.PercorsoAllegato.Split('\\').Last().Split('.').First();
                    }
                }
                else
                {
                    // On cancel the current attachment keeps its previous path and description.
                    ShowInfo("Caricamento file annullato dall'utente");
                }

            }
            catch (Exception ex)
            {
                HandleError(this, "Errore aggiunta allegato al corso", ex);
            }
        }

        /// <summary>
        /// Replaces the whole collection rather than editing it, so the LstAllegati setter notifies
        /// the bindings. When the parent has no current event, the previous list is kept.
        /// </summary>
        private void RefreshAllegati()
        {
            try
            {
                if (_parent != null && _parent.CurrentEvento != null)
                {
                    this.LstAllegati = new ObservableCollection<evento_formazione_elenco_allegati>(VallaTix.DAL.Repository.EventiFormazioneRepository.GetAllegatiEvento(_db, _parent.CurrentEvento.id));
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore caricamento allegati evento formazione", ex);
            }
        }

        /// <summary>
        /// Loads the chosen file's content into the attachment. If the file is larger than the
        /// limit, the attachment is left as it was.
        /// </summary>
        private void SfogliaAllegato()
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Multiselect = false;
                openFileDialog.DefaultExt = ".*";
                openFileDialog.Filter = "Tutti i files (.*)|*.*";
                if (openFileDialog.ShowDialog() == true)
                {
                    var fileStream = openFileDialog.OpenFile();
                    // 5242880 is 5 × 1024 × 1024 bytes, which matches the 5 Mbyte stated in the
                    // message.
                    if (fileStream.Length > 5242880)
                    {
                        // The first division is integer division and the second is by a double.
                        // For example, 6,000,000 bytes gives 5859, then 5.72, which rounds to 6
                        // Mb.
                        ShowExclamation("La dimensione massima degli allegati è di 5 Mbyte! La dimensione del file selezionato è di " + Math.Round(fileStream.Length / 1024 / 1024d) + " Mb");
                        fileStream.Close();
                        fileStream.Dispose();
                        return;
                    }
                    // The cast to int cannot overflow here, because the length is at most 5242880
                    // once the check above has passed.
                    _currentAllegato.allegato = new Byte[fileStream.Length];
                    fileStream.Read(_currentAllegato.allegato, 0, (int)fileStream.Length);
                    // SafeFileName is the bare name without its folder, so only that name is
                    // stored.
                    _currentAllegato.nomefile = openFileDialog.SafeFileName;
                    // An existing description is kept. Otherwise the description is the name up to
                    // its first dot, so "verbale.finale.pdf" gives "verbale".
                    if (String.IsNullOrWhiteSpace(_currentAllegato.descrizione))
                    {
                        _currentAllegato.descrizione = _currentAllegato.nomefile.Split('.').First();
                    }
                    fileStream.Close();
                    fileStream.Dispose();
                }
                else
                {
                    ShowInfo("Caricamento file annullato dall'utente");
                }

            }
            catch (Exception ex)
            {
                HandleError(this, "Errore aggiunta allegato al corso", ex);
            }
        }

        /// <summary>
        /// Passes the stored path to explorer.exe without reading the stored bytes.
        /// </summary>
        private void VisualizzaAllegatoDaPercorso()
        {
            try
            {
                if (!String.IsNullOrWhiteSpace(_currentAllegato.PercorsoAllegato) && File.Exists(_currentAllegato.PercorsoAllegato))
                {
                    var pAllegato = new Process();
                    pAllegato.StartInfo.FileName = "explorer.exe";
                    // Quoting keeps a path that contains spaces as a single argument.
                    pAllegato.StartInfo.Arguments = "\"" + _currentAllegato.PercorsoAllegato + "\"";
                    pAllegato.Start();
                }
                else
                {
                    // This message also appears when no path is stored at all.
                    ShowExclamation("Attenzione, il percorso memorizzato punta ad un file non valido o non più presente!");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore visualizzazione allegato", ex);
            }
        }

        /// <summary>
        /// Writes the stored bytes to the temp folder under nomefile and hands that file to
        /// explorer.exe.
        /// </summary>
        private void VisualizzaAllegato()
        {
            try
            {
                // When there is no file name but there is a description, the description is used
                // as the file name. This changes the entity itself, and the resulting name may
                // have no extension.
                if (!String.IsNullOrWhiteSpace(_currentAllegato.descrizione) && String.IsNullOrWhiteSpace(_currentAllegato.nomefile))
                {
                    _currentAllegato.nomefile = _currentAllegato.descrizione;
                }

                // If there is no name or no content, nothing happens and no message is shown.
                if (!String.IsNullOrWhiteSpace(_currentAllegato.nomefile) && _currentAllegato.allegato != null && _currentAllegato.allegato.Length > 0)
                {
                    // GetTempPath ends with a directory separator, so plain concatenation gives a
                    // full path.
                    var tempFilePath = Path.GetTempPath() + _currentAllegato.nomefile;
                    // FileMode.Create replaces an earlier temp copy that has the same name.
                    FileStream fstr = new FileStream(tempFilePath, FileMode.Create);
                    fstr.Write(_currentAllegato.allegato, 0, _currentAllegato.allegato.Length);
                    fstr.Close();
                    var pAllegato = new Process();
                    pAllegato.StartInfo.FileName = "explorer.exe";
                    pAllegato.StartInfo.Arguments = "\"" + tempFilePath + "\"";
                    pAllegato.Start();
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore visualizzazione allegato", ex);
            }
        }

        /// <summary>
        /// The new attachment is linked to the parent's current event but is not added to the
        /// context or to the list until Save runs.
        /// </summary>
        private void New()
        {
            try
            {
                this.CurrentAllegato = new evento_formazione_elenco_allegati() { EventoFormazione = this._parent.CurrentEvento };
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuovo allegato corso", ex);
            }
        }

        private void Save()
        {
            try
            {
                // If IsValid returns false, nothing is written, CurrentAllegato stays set and no
                // message is shown here.
                if (_currentAllegato.IsValid())
                {
                    // An id of 0 marks an attachment that has not been stored yet. For any other
                    // id only SaveChanges runs, which commits the edits made to the entity.
                    if (this.CurrentAllegato.id == 0)
                    {
                        VallaTix.DAL.Repository.EventiFormazioneRepository.AggiungiAllegato(_db, _currentAllegato);
                        // The item is added to the list before the commit. If SaveChanges throws,
                        // the list still shows the item while CurrentAllegato stays set.
                        this.LstAllegati.Add(_currentAllegato);
                    }
                    _db.SaveChanges();
                    // Clearing the selection ends editing. FieldsEnabled becomes false and the
                    // commands that need a current attachment disable.
                    this.CurrentAllegato = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore salvataggio allegato corso", ex);
            }
        }

        private void Delete()
        {
            try
            {
                // Only a Yes answer removes the attachment. Any other answer leaves everything
                // unchanged.
                if (AskQuestion("Rimuovere l'allegato selezionato dal corso?") == MessageBoxResult.Yes)
                {
                    VallaTix.DAL.Repository.EventiFormazioneRepository.RimuoviAllegato(_db, _currentAllegato);
                    // The list is updated before the commit, in the same order Save uses.
                    this.LstAllegati.Remove(_currentAllegato);
                    _db.SaveChanges();
                    this.CurrentAllegato = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione allegato corso", ex);
            }
        }

        private void Undo()
        {
            try
            {
                // The entity is handed to the context's Undo and then deselected, whether or not
                // it has ever been saved.
                _db.Undo(_currentAllegato);
                this.CurrentAllegato = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche allegato corso", ex);
            }
        }
        #endregion
        #region Public properties
        public ObservableCollection<evento_formazione_elenco_allegati> LstAllegati
        {
            get { return _lstAllegati; }
            // The setter replaces the whole collection, so bound controls rebind instead of
            // receiving item-level changes.
            set { _lstAllegati = value; OnPropertyChanged(this.NameOf(p => p.LstAllegati)); }
        }

        /// <summary>
        /// Riferimento all'item padre
        /// </summary>
        public CaricaFormazioneViewModel Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Indica se l'elemento è selezionato
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; OnPropertyChanged(this.NameOf(p => p.IsSelected)); }
        }

        /// <summary>
        /// Allegato corrente
        /// </summary>
        public evento_formazione_elenco_allegati CurrentAllegato
        {
            get { return _currentAllegato; }
            set
            {
                _currentAllegato = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentAllegato));
                // FieldsEnabled is derived from this field, so it is notified together with it.
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        /// <summary>
        /// Indica se possibile editare i dati dell'allegato
        /// </summary>
        public Boolean FieldsEnabled
        {
            get
            {
                // Editing is possible only while an attachment is selected. Read-only mode is
                // enforced by the commands, not by this property.
                return this._currentAllegato != null;
            }
        }

        /// <summary>
        /// Comando NewCommand
        /// </summary>
        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    _newCommand = new RelayCommand(param => this.New(), 
                        param => !_isReadOnly);
                }
                return _newCommand;
            }
        }

        /// <summary>
        /// Comando SaveCommand
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    // Save, Delete, Undo and both browse commands share this predicate: there must
                    // be an attachment and the view must not be read-only.
                    _saveCommand = new RelayCommand(param => this.Save(), 
                        param => this._currentAllegato != null && !_isReadOnly);
                }
                return _saveCommand;
            }
        }

        /// <summary>
        /// Comando DeleteCommand
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new RelayCommand(param => this.Delete(), 
                        param => this._currentAllegato != null && !_isReadOnly);
                }
                return _deleteCommand;
            }
        }

        /// <summary>
        /// Comando UndoCommand
        /// </summary>
        public ICommand UndoCommand
        {
            get
            {
                if (_undoCommand == null)
                {
                    _undoCommand = new RelayCommand(param => this.Undo(), 
                        param => this._currentAllegato != null && !_isReadOnly);
                }
                return _undoCommand;
            }
        }

        /// <summary>
        /// Comando SfogliaAllegato
        /// </summary>
        public ICommand SfogliaAllegatoCommand
        {
            get
            {
                if (_sfogliaAllegatoCommand == null)
                {
                    _sfogliaAllegatoCommand = new RelayCommand(param => this.SfogliaAllegato(), 
                        param => this._currentAllegato != null && !_isReadOnly);
                }
                return _sfogliaAllegatoCommand;
            }
        }

        /// <summary>
        /// Comando SfogliaPercorsoAllegato
        /// </summary>
        public ICommand SfogliaPercorsoAllegatoCommand
        {
            get
            {
                if (_sfogliaPercorsoAllegatoCommand == null)
                {
                    _sfogliaPercorsoAllegatoCommand = new RelayCommand(param => this.SfogliaPercorsoAllegato(),
                        param => this._currentAllegato != null && !_isReadOnly);
                }
                return _sfogliaPercorsoAllegatoCommand;
            }
        }

        /// <summary>
        /// VisualizzaAllegatoCommand
        /// </summary>
        public ICommand VisualizzaAllegatoCommand
        {
            get
            {
                if (_visualizzaAllegatoCommand == null)
                {
                    // The view commands ignore read-only mode, so attachments can still be opened
                    // when editing is disabled.
                    _visualizzaAllegatoCommand = new RelayCommand(param => this.VisualizzaAllegato(), 
                        param => this._currentAllegato != null);
                }
                return _visualizzaAllegatoCommand;
            }
        }

        /// <summary>
        /// Comando per aprire un allegato dal percorso in cui è memorizzato
        /// </summary>
        public ICommand VisualizzaAllegatoDaPercorsoCommand
        {
            get
            {
                if (_visualizzaAllegatoDaPercorsoCommand == null)
                {
                    _visualizzaAllegatoDaPercorsoCommand = new RelayCommand(param => this.VisualizzaAllegatoDaPercorso(),
                        param => this._currentAllegato != null);
                }
                return _visualizzaAllegatoDaPercorsoCommand;
            }
        }
        #endregion
    }
}
