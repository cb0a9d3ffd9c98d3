/*
 * Edits docenti records: the list is read from the database the first time LstDocenti is read, and
 * one selected record at a time can be created, saved, deleted or reverted through the commands. A
 * single context, created with the view model, backs the list and every save, so db.SaveChanges
 * writes all pending changes made in it. The permission read in the constructor sets the read-only
 * flag that disables New, Save, Delete and Undo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Input;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using EVNODOR.WPFUtils.Common;
using System.Data.Entity;
using EVNODOR.WPFUtils.ViewModel;
using System.Windows;
using EVNODOR.Commons.ExtensionMethods;
using System.Windows.Media;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class DocentiViewModel : WorkspaceViewModel
    {

        TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        #region Constructors

        public DocentiViewModel()
        {
            DisplayName = "Docenti";
            this.OpenOnce = true;
            BackgroundColor = new SolidColorBrush(App.AnagraficheBackColor);
            // If no permission matches, the error is shown and CloseCommand runs, but construction
            // continues with _isReadOnly false.
            var perm = ModelGlobals.Instance.LstPermessi.Find(x => x.FeatureCode == "AN.DocentiViewModel");

            if (perm != null)
            {
                _isReadOnly = perm.ReadOnly;
            }
            else
            {
                ShowError("Errore caricamento permessi utente");
                CloseCommand.Execute(null);
            }


            
        }

        #endregion




        #region Collections

        ObservableCollection<docenti> _lstDocenti;
        public ObservableCollection<docenti> LstDocenti
        {
            get
            {
                // Loaded once, unfiltered, on first read; after that only Save and Delete change
                // its contents.
                if (_lstDocenti == null)
                {
                    _lstDocenti = new ObservableCollection<docenti>(DocentiRepository.Get(db));
                }

                return _lstDocenti;
            }
        }



        #endregion

        #region Properties



        docenti _currentDocente;
        public docenti CurrentDocente
        {
            get { return _currentDocente; }
            // Also notifies FieldsEnabled, which is derived from this field.
            set { _currentDocente = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentDocente));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }
        public bool FieldsEnabled
        {
            get
            {
                return (_currentDocente != null);
            }
        }

        #endregion


        #region Commands

        RelayCommand _newCommand;
        RelayCommand _saveCommand;
        RelayCommand _deleteCommand;
        RelayCommand _undoCommand;
        bool _isReadOnly;

        public ICommand NewCommand
        {
            get
            {
                // Each command is created on first read; editing is off in read-only mode, and
                // Save, Delete and Undo also need a selected record.
                return _newCommand ?? (_newCommand = new RelayCommand(param => New(),param=>!_isReadOnly));
            }
        }

        

        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand ?? (_saveCommand = new RelayCommand(param => Save(), param => _currentDocente != null && !_isReadOnly));
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return _deleteCommand ?? (_deleteCommand = new RelayCommand(param => Delete(), param => _currentDocente != null && !_isReadOnly));
            }
        }

        public ICommand UndoCommand
        {
            get
            {
                return _undoCommand ?? (_undoCommand = new RelayCommand(param => Undo(), param => _currentDocente != null && !_isReadOnly));
            }
        }



        #endregion

        #region Methods

        private void New()
        {
            try
            {
                
               
                // Only selected here; Save adds it to the context and the list while its id is 0.
                CurrentDocente = new docenti() ;

                

            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuovo docente", ex);
            }
        }


        private void Save()
        {
            try
            {
                // When IsValid is false nothing is saved and no message is shown here.
                if (_currentDocente.IsValid())
                {
                    // Id 0 means not yet saved; it is added to the context and, once, to the list
                    // before SaveChanges.
                    if (CurrentDocente.id == 0)
                    {
                        DocentiRepository.Add(db, _currentDocente);
                        if (!LstDocenti.Contains(_currentDocente)) LstDocenti.Add(_currentDocente);
                    }

                    // Writes every pending change in this context; the selection is cleared only
                    // after it succeeds.
                    db.SaveChanges();

                    

                    CurrentDocente = null;
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                // A new trainer that could not be stored leaves the context, so no later save
                // inserts it; it stays listed and selected, and the next Save adds it again.
                if (_currentDocente.id == 0) { db.Undo(_currentDocente); }
                HandleError(this, "Errore salvataggio docente", ex);
            }
        }

        private void Delete()
        {
            try
            {
                if (AskQuestion("Eliminare il docente selezionato?") == MessageBoxResult.Yes)
                {
                    DocentiRepository.Delete(db, _currentDocente);
                    db.SaveChanges();
                    // Removed from the list only after SaveChanges succeeds, so a failed delete
                    // keeps the row and the Undo in the catch reverts it.
                    LstDocenti.Remove(_currentDocente);
                    CurrentDocente = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione docente", ex);
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                // Reverts the selected record in the context and drops the selection; Delete's
                // catch also runs this after a failed delete.
                db.Undo(_currentDocente);
                CurrentDocente = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche docente", ex);
            }
        }

        #endregion
    }
}
