/*
 * Manages the attachments of the course selected in the parent CorsiViewModel through commands
 * bound to a WPF detail view. One allegati_corsi item at a time is held in CurrentAllegato. New
 * creates it linked to the parent's current course. The two browse commands fill it either with
 * the file's bytes (SfogliaAllegato) or with a path plus a description cut from the file name
 * (SfogliaPercorsoAllegato). Save, Delete and Undo act on it through the TELLEZAModel context and
 * then clear the selection, while the two view commands open the content from a temporary copy of
 * the bytes or from the stored path.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using EVNODOR.Commons.ExtensionMethods;
using VallaTix.DAL.Repository;

namespace VallaTix.WPF.ViewModel.Anagrafiche.CorsiItems
{
    /// <summary>
    /// ViewModel per la gestione degli allegati ai corsi
    /// </summary>
    public class AllegatiViewModel : WorkspaceViewModel
    {
        /// <summary>
        /// Context passed in at construction; every add, remove, save and undo of an attachment
        /// goes through it.
        /// </summary>
        private TELLEZAModel _db;
        private CorsiViewModel _parent;
        /// <summary>
        /// Item being edited; null means nothing is selected, which turns off the editing fields
        /// and every command except New.
        /// </summary>
        private allegati_corsi _currentAllegato;
        private bool _isSelected;

        RelayCommand _newCommand;
        RelayCommand _saveCommand;
        RelayCommand _deleteCommand;
        RelayCommand _undoCommand;
        RelayCommand _sfogliaAllegatoCommand;
        RelayCommand _sfogliaPercorsoAllegatoCommand;
        RelayCommand _visualizzaAllegatoCommand;
        RelayCommand _visualizzaAllegatoDaPercorsoCommand;

        /// <summary>
        /// Fixed at construction; when true, New, Save, Delete, Undo and both browse commands can't
        /// execute, while the two view commands still can.
        /// </summary>
        private Boolean _isReadOnly;

        //Constructors
        #region constructors

        // ----------------------------------------------------------------------------
        public AllegatiViewModel(TELLEZAModel db, CorsiViewModel parent, Boolean isReadOnly)
        // ----------------------------------------------------------------------------
        {
            this._db = db;
            this._parent = parent;
            this._isReadOnly = isReadOnly;
        }
        #endregion


        //Methods
        #region methods

        // ----------------------------------------------------------------------------
        void SfogliaPercorsoAllegato()
        // ----------------------------------------------------------------------------
        {
            try
            {
                var dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.Multiselect = false;
                dlg.DefaultExt = ".*"; // Default file extension
                dlg.Filter = "Tutti i files (.*)|*.*"; // Filter files by extension

                if (dlg.ShowDialog() == true)
                {
                    // Only the path is stored here; the byte content of the item is left
                    // untouched, so the item refers to the file where it lies on disk.
                    this._currentAllegato.PercorsoAllegato = dlg.FileName;
                    if (!string.IsNullOrWhiteSpace(this._currentAllegato.PercorsoAllegato))
                    {
                        // The description is the file name without folders, cut at its first dot:
                        // "C:\docs\piano.v2.pdf" gives "piano.v2.pdf" after the backslash split
                        // and then "piano".
                        this._currentAllegato.descrizione = this._currentAllegato.PercorsoAllegato.Split('\\').Last().Split('.').First();
                    }
                }
                else
                {
                    // Cancelling the dialog leaves the item unchanged and only informs the user.
                    this.ShowInfo("Caricamento file annullato dall'utente");
                }
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore aggiunta allegato al corso", ex);
            }

        }       
        
        // ----------------------------------------------------------------------------
        void SfogliaAllegato()
        // ----------------------------------------------------------------------------
        {
            try
            {
                var dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.Multiselect = false;
                dlg.DefaultExt = ".*"; // Default file extension
                dlg.Filter = "Tutti i files (.*)|*.*"; // Filter files by extension

                if (dlg.ShowDialog() == true)
                {

                    // The whole file is read into memory, so its size is checked first against
                    // 5242880 bytes, which is 5 × 1024 × 1024.
                    Stream data = dlg.OpenFile();
                    if (data.Length > 5242880) 
                    {
                        // The first division is on integers, the second on a double: 7340032 bytes
                        // gives 7168, then 7.0, shown as 7 Mb, and 5300000 bytes gives 5175, then
                        // about 5.05, shown as 5 Mb.
                        this.ShowExclamation("La dimensione massima degli allegati è di 5 Mbyte! La dimensione del file selezionato è di " + Math.Round(data.Length / 1024 / 1024d) + " Mb");
                        data.Close();
                        data.Dispose();

                        return;
                    }

                    // Replaces any earlier content; the size check keeps the length small enough
                    // for the int cast in the Read call.
                    this._currentAllegato.allegato = new byte[data.Length];

                    data.Read(_currentAllegato.allegato, 0, (int)data.Length);
                    // SafeFileName is the name without folders; VisualizzaAllegato later uses it
                    // to name the temporary copy.
                    this._currentAllegato.nomefile = dlg.SafeFileName;

                    data.Close();
                    data.Dispose();
                }
                else
                {
                    this.ShowInfo("Caricamento file annullato dall'utente");
                }
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore aggiunta allegato al corso", ex);
            }

        }

        // ----------------------------------------------------------------------------
        void VisualizzaAllegato()
        // ----------------------------------------------------------------------------
        {
            try
            {
                // Nothing happens unless both a file name and non-empty content exist, e.g. for an
                // item that only has a stored path.
                if (!string.IsNullOrWhiteSpace(_currentAllegato.nomefile) && _currentAllegato.allegato != null && _currentAllegato.allegato.Length > 0)
                {
                    // The copy goes straight into the user's temp folder under the stored name;
                    // FileMode.Create overwrites an earlier copy with the same name.
                    string tempPath = Path.GetTempPath() + _currentAllegato.nomefile;
                    FileStream fs = new FileStream(tempPath, FileMode.Create);
                    fs.Write(_currentAllegato.allegato, 0, _currentAllegato.allegato.Length);
                    fs.Close();

                    Process process = new Process();
                    process.StartInfo.FileName = "explorer.exe";
                    // Double quotes are stripped and the path is wrapped in quotes so that a name
                    // with spaces reaches explorer.exe as one argument.
                    process.StartInfo.Arguments = "\"" + tempPath.Replace("\"", string.Empty) + "\"";
                    process.Start();
                }
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore visualizzazione allegato", ex);
            }
        }

        // ----------------------------------------------------------------------------
        void VisualizzaAllegatoDaPercorso()
        // ----------------------------------------------------------------------------
        {
            try
            {
                // The path is checked before launching, so a moved or deleted file produces the
                // warning below instead of starting explorer.exe.
                if (!string.IsNullOrWhiteSpace(_currentAllegato.PercorsoAllegato) &&
                                                File.Exists(_currentAllegato.PercorsoAllegato))
                {
                    Process process = new Process();
                    process.StartInfo.FileName = "explorer.exe";
                    process.StartInfo.Arguments = "\"" + _currentAllegato.PercorsoAllegato.Replace("\"", string.Empty) + "\"";
                    process.Start();
                }
                else
                {
                    this.ShowExclamation("Attenzione, il percorso memorizzato punta ad un file non valido o non più presente!");
                }
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore visualizzazione allegato", ex);
            }
        }

        void New()
        // ----------------------------------------------------------------------------
        {
            try
            {
                // The new item is only linked to the parent's current course; it is passed to
                // CorsiRepository.AggiungiAllegato when Save runs.
                CurrentAllegato = new allegati_corsi { 
                    DettaglioCorso = this._parent.CurrentCorso,                    
                };
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore creazione nuovo allegato corso", ex);
            }
        }

        void Save()
        // ----------------------------------------------------------------------------
        {
            try
            {
                // An invalid item gets no save and stays selected, so the user can correct it and
                // try again.
                if (_currentAllegato.IsValid())
                {
                    // An id of 0 marks an item not stored yet, which must first be added; for an
                    // existing item SaveChanges alone writes its edits.
                    if (CurrentAllegato.id == 0)
                    {
                        CorsiRepository.AggiungiAllegato(this._db, _currentAllegato);
                    }

                    this._db.SaveChanges();
                    // Clearing the selection after success turns off the fields and most commands
                    // until another item is chosen or created.
                    CurrentAllegato = null;

                    this.ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore salvataggio allegato corso", ex);
            }
        }

        void Delete()
        // ----------------------------------------------------------------------------
        {
            try
            {
                if (this.AskQuestion("Rimuovere l'allegato selezionato dal corso?") == MessageBoxResult.Yes)
                {
                    // The item is removed through the repository, and the removal is written only
                    // by the SaveChanges that follows.
                    CorsiRepository.RimuoviAllegato(this._db, _currentAllegato);

                    this._db.SaveChanges();
                    CurrentAllegato = null;
                }
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore eliminazione allegato corso", ex);
                // If removal or saving throws, Undo reverts the item through the context and
                // clears the selection.
                this.Undo();
            }
        }

        void Undo()
        // ----------------------------------------------------------------------------
        {
            try
            {
                // Undo of the context is handed the current item, and the selection is cleared
                // afterwards.
                this._db.Undo(_currentAllegato);
                CurrentAllegato = null;
            }
            catch (Exception ex)
            {
                this.HandleError(this, "Errore annullamento modifiche allegato corso", ex);
            }
        }
        #endregion

        #region Properties

        // ----------------------------------------------------------------------------
        public CorsiViewModel Parent
        // ----------------------------------------------------------------------------
        {
            get { return _parent; }
        }

        // ----------------------------------------------------------------------------
        public bool IsSelected
        // ----------------------------------------------------------------------------
        {
            get
            {
                return _isSelected;
            }
            set
            {
                this._isSelected = value;

                this.OnPropertyChanged(this.NameOf(p => p.IsSelected));
            }
        }

        // ----------------------------------------------------------------------------
        public allegati_corsi CurrentAllegato
        // ----------------------------------------------------------------------------
        {
            get
            {
                return _currentAllegato;
            }
            set
            {
                this._currentAllegato = value;
                this.OnPropertyChanged(this.NameOf(p => p.CurrentAllegato));
                // FieldsEnabled is computed from _currentAllegato, so its change is raised here
                // together with CurrentAllegato.
                this.OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public bool FieldsEnabled
        {
            get
            {
                return _currentAllegato != null;
            }
        }
        #endregion

        #region Commands

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null)
                {
                    // Each command is built once, on first read, and then reused; its CanExecute
                    // lambda reads the fields again each time it is evaluated, so it follows the
                    // current selection.
                    _newCommand = new RelayCommand(param => this.New(), param => !this._isReadOnly);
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
                    // Save, Delete, Undo and both browse commands share the same rule: an item
                    // must be selected and the view model must not be read-only.
                    _saveCommand = new RelayCommand(param => this.Save(), param => this._currentAllegato != null && !this._isReadOnly);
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
                    _deleteCommand = new RelayCommand(param => this.Delete(), param => this._currentAllegato != null && !this._isReadOnly);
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
                    _undoCommand = new RelayCommand(param => this.Undo(), param => _currentAllegato != null && !this._isReadOnly);
                }
                return _undoCommand;
            }
        }

        public ICommand SfogliaAllegatoCommand
        {
            get
            {
                if (_sfogliaAllegatoCommand == null)
                {
                    _sfogliaAllegatoCommand = new RelayCommand(param => this.SfogliaAllegato(),
                                                               param => this._currentAllegato != null && !this._isReadOnly);
                }
                return _sfogliaAllegatoCommand;
            }
        }

        public ICommand SfogliaPercorsoAllegatoCommand
        {
            get
            {
                if (_sfogliaPercorsoAllegatoCommand == null)
                {
                    _sfogliaPercorsoAllegatoCommand = new RelayCommand(param => this.SfogliaPercorsoAllegato(), 
                                                              param => this._currentAllegato != null && !this._isReadOnly);
                }
                return _sfogliaPercorsoAllegatoCommand;
            }
        }

        public ICommand VisualizzaAllegatoCommand
        {
            get
            {
                if (_visualizzaAllegatoCommand == null)
                {
                    _visualizzaAllegatoCommand = new RelayCommand(param => this.VisualizzaAllegato(), 
                                                                  param => this._currentAllegato != null );
                }
                return _visualizzaAllegatoCommand;
            }
        }

        public ICommand VisualizzaAllegatoDaPercorsoCommand
        {
            get
            {
                if (_visualizzaAllegatoDaPercorsoCommand == null)
                {
                    _visualizzaAllegatoDaPercorsoCommand = new RelayCommand(param => this.VisualizzaAllegatoDaPercorso(),
                                                                            param => this._currentAllegato != null );
                }
                return _visualizzaAllegatoDaPercorsoCommand;
            }
        }
        #endregion
    }
}
