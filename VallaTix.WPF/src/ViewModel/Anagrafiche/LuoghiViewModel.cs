/*
 * Lets the user list, create, edit and delete the places used for medical visits and exams,
 * through one context created per view model. New creates an unsaved place that only enters the
 * context and LstItems when Save finds id 0. An existing place is written by SaveChanges from the
 * changes the context holds. Delete removes the row from the list only after SaveChanges succeeds,
 * and on failure Undo reverts the place and clears the selection. Every command except New is
 * enabled only while a place is selected.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows;
using System;
using System.Windows.Media;
using VallaTix.DAL.Repository.Anagrafiche;
using VallaTix.DAL.Repository;
using EVNODOR.Commons.ExtensionMethods;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class LuoghiViewModel : WorkspaceViewModel
    {
        private ObservableCollection<luoghi_visite_mediche_esami> _lstItems;
        private luoghi_visite_mediche_esami _currentItem;

        private RelayCommand _newCommand, _saveCommand, _deleteCommand, _undoCommand;

        /// <summary>
        /// All reads and saves use this context, so SaveChanges also writes any other change
        /// pending in it.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        public LuoghiViewModel() {
            DisplayName = "Luoghi visite mediche / esami";
            OpenOnce = true;
            BackgroundColor = new SolidColorBrush(App.AnagraficheBackColor);
        }

        private void New() {
            try {
                // Held only as the selection until Save adds it to the context and the list.
                this.CurrentItem = new luoghi_visite_mediche_esami();
            }
            catch (Exception ex) {
                HandleError(this, "Errore creazione nuovo luogo", ex);
            }
        }
        private void Save() {
            try {
                // When IsValid fails nothing is stored and the place stays selected for
                // correction.
                if (_currentItem.IsValid()) {
                    if (this.CurrentItem.id == 0) {
                        LuoghiRepository.Add(db, _currentItem);
                        if (!this.LstItems.Contains(_currentItem)) this.LstItems.Add(_currentItem);
                    }

                    db.SaveChanges();
                    // Clearing the selection disables the edit fields through FieldsEnabled.
                    this.CurrentItem = null;
                }
            }
            catch (Exception ex) {
                // A new place that could not be stored leaves the context, so no later save
                // inserts it; it stays listed and selected, and the next Save adds it again.
                if (_currentItem.id == 0) { db.Undo(_currentItem); }
                HandleError(this, "Errore salvataggio", ex);
            }
        }
        private void Delete() {
            try {
                if (AskQuestion("Eliminare il luogo selezionato?") == MessageBoxResult.Yes) {
                    // The row leaves LstItems only after SaveChanges succeeds; on error the list
                    // still shows it and Undo reverts it.
                    LuoghiRepository.Delete(db, _currentItem);
                    db.SaveChanges();
                    this.LstItems.Remove(_currentItem);
                    this.CurrentItem = null;
                }
            }
            catch (Exception ex) {
                HandleError(this, "Errore eliminazione", ex);
                Undo();
            }
        }
        private void Undo() {
            try {
                db.Undo(_currentItem);
                this.CurrentItem = null;
            }
            catch (Exception ex) {
                HandleError(this, "Errore annullamento modifiche", ex);
            }
        }

        public ObservableCollection<luoghi_visite_mediche_esami> LstItems {
            get {
                // Loaded once on first read and kept; later additions and removals are made on
                // this collection directly.
                if (_lstItems == null) {
                    _lstItems = new ObservableCollection<luoghi_visite_mediche_esami>(
                                LuoghiRepository.Get(db)
                                );

                }
                return _lstItems;
            }
        }

        public luoghi_visite_mediche_esami CurrentItem {
            get { return _currentItem; }
            set {
                _currentItem = value;
                this.OnPropertyChanged(this.NameOf(p => p.CurrentItem));
                this.OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public bool FieldsEnabled {
            get {
                return _currentItem != null;
            }
        }

        public ICommand NewCommand {
            get {
                if (_newCommand == null) {
                    // No CanExecute, so starting a new place is always allowed.
                    _newCommand = new RelayCommand(param => this.New());
                }
                return _newCommand;
            }
        }

        public ICommand SaveCommand {
            get {
                if (_saveCommand == null) {
                    _saveCommand = new RelayCommand(param => this.Save(),
                        param => _currentItem != null
                        );
                }
                return _saveCommand;
            }
        }

        public ICommand DeleteCommand {
            get {
                if (_deleteCommand == null) {
                    // Also enabled for an unsaved place with id 0.
                    _deleteCommand = new RelayCommand(param => this.Delete(),
                        param => _currentItem != null
                        );
                }
                return _deleteCommand;
            }
        }
        public ICommand UndoCommand {
            get {
                if (_undoCommand == null) {
                    _undoCommand = new RelayCommand(param => this.Undo(),
                        param => _currentItem != null
                        );
                }
                return _undoCommand;
            }
        }

    }
}
