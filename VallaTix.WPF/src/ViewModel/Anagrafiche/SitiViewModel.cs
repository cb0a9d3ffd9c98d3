/*
 * Edits the list of sites and bodies through a database context that the view model owns for its
 * lifetime. The list is read through SitiRepository the first time LstSiti is read, and New puts
 * an unsaved entity in CurrentSito. Save, Delete and Undo all act on CurrentSito, and each clears
 * the selection when it succeeds. The Save, Delete and Undo commands and FieldsEnabled depend on a
 * site being selected.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class SitiViewModel : WorkspaceViewModel
    {
        private ObservableCollection<siti> _lstSiti;
        private siti _currentSito;
        private RelayCommand _newCommand;
        private RelayCommand _saveCommand;
        private RelayCommand _deleteCommand;
        private RelayCommand _undoCommand;
        /// <summary>
        /// The listed sites come from this context, so edits made to them through the bound fields
        /// are written only when Save calls SaveChanges.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();
        
        public SitiViewModel()
        {
            DisplayName = "Siti / Enti";
            OpenOnce = true;
        }

        private void New()
        {
            try
            {
                // The new site is in neither the context nor the list yet; Save adds it to both
                // while its id is 0.
                CurrentSito = new siti();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuovo sito", ex);
            }
        }

        private void Save()
        {
            try
            {
                // A site that fails IsValid is not saved and stays selected, with no message from
                // here.
                if (_currentSito.IsValid())
                {
                    // Only a site never stored, with id 0, is added; edits to a loaded site are
                    // written by SaveChanges alone.
                    if (CurrentSito.id == 0)
                    {
                        SitiRepository.AddSito(db, _currentSito);
                        // Added before saving; the guard keeps it listed once when a failed save is
                        // retried.
                        if (!LstSiti.Contains(_currentSito)) LstSiti.Add(_currentSito);
                    }
                    db.SaveChanges();
                    // Clearing the selection disables the fields and the three selection-bound
                    // commands.
                    CurrentSito = null;
                }
            }
            catch (Exception ex)
            {
                // A new site that could not be stored leaves the context, so no later save inserts
                // it; it stays listed and selected, and the next Save adds it again.
                if (_currentSito.id == 0) { db.Undo(_currentSito); }
                HandleError(this, "Errore salvataggio sito", ex);
            }
        }

        private void Delete()
        {
            try
            {
                if (AskQuestion("Eliminare il sito selezionato?") == MessageBoxResult.Yes)
                {
                    SitiRepository.DeleteSito(db, _currentSito);
                    db.SaveChanges();
                    // The entry is removed from the list only after SaveChanges succeeds, so a
                    // failed delete leaves it listed.
                    LstSiti.Remove(_currentSito);
                    CurrentSito = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione sito", ex);
                // After the error is shown, Undo passes the site to db.Undo and clears the
                // selection.
                Undo();
            }
        }

        private void Undo()
        {
            try
            {
                db.Undo(_currentSito);
                CurrentSito = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche sito", ex);
            }
        }

        public ObservableCollection<siti> LstSiti
        {
            get
            {
                if (_lstSiti == null)
                {
                    // The collection is built once on first read, and later reads return the same
                    // instance, which Save and Delete update by hand.
                    _lstSiti = new ObservableCollection<siti>(SitiRepository.GetSiti(db));
                }
                return _lstSiti;
            }
        }

        public siti CurrentSito {
            get { return _currentSito; }
            set
            {
                _currentSito = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentSito));
                // FieldsEnabled is derived from the selection, so it is raised with it.
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public bool FieldsEnabled { get { return _currentSito != null; } }

        public ICommand NewCommand
        {
            get
            {
                if (_newCommand == null) { _newCommand = new RelayCommand(param => New()); }
                return _newCommand;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                // Enabled only while a site is selected; New is always offered.
                if (_saveCommand == null) { _saveCommand = new RelayCommand(param => Save(), param => _currentSito != null); }
                return _saveCommand;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null) { _deleteCommand = new RelayCommand(param => Delete(), param => _currentSito != null); }
                return _deleteCommand;
            }
        }

        public ICommand UndoCommand
        {
            get
            {
                if (_undoCommand == null) { _undoCommand = new RelayCommand(param => Undo(), param => _currentSito != null); }
                return _undoCommand;
            }
        }
    }
}
