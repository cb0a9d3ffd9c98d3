/*
 * Manages functional groups of users: creating, renaming and deleting groups, and granting them
 * application features (optionally read-only) and member users. Every query and write goes through
 * one context held for the view model's life, so the group list, the current group and its link
 * collections are all entities tracked by it. Picking a module loads its features, and picking a
 * feature decides whether the read-only flag may be set. The commands read the current selection
 * to decide what is enabled. Group edits wait for Save, while feature and user grants and removals
 * are saved as soon as they run, and failed removals roll back tracked deletions through
 * UndoDelete.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using EVNODOR.Commons.ExtensionMethods;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using VallaTix.DAL;

namespace VallaTix.WPF.ViewModel.Autorizzazioni
{
    public class GruppiFunzionaliViewModel : WorkspaceViewModel
    {
        /// <summary>
        /// The one context for this screen. Entities loaded through it stay tracked, so field edits
        /// on CurrentGruppoFunzionale reach the database on the next SaveChanges without being
        /// attached again. Pending changes left by any action are sent by whichever SaveChanges
        /// runs next.
        /// </summary>
        TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        adm_GruppoFunzionale _currentGruppoFunzionale = null;
        ObservableCollection<adm_GruppoFunzionale> _lstGruppiFunzionali = null;
        IList<adm_ModuliApplicativi> _lstModuliApplicativi = null;
        IList<adm_Utente> _lstUtenti = null;
        /// <summary>
        /// Cache of the selected module's features. It is null until a module is chosen and is
        /// reset to null whenever SelectedModulo changes.
        /// </summary>
        IList<adm_FeatureApplicative> _lstFunzionalita = null;
        adm_ModuliApplicativi _selectedModulo = null;
        adm_FeatureApplicative _selectedFunzionalita = null;
        adm_Utente _selectedUtente = null;
        /// <summary>
        /// Read-only choice for the next feature grant; AddFeature stores it on the new link and
        /// then resets it to false.
        /// </summary>
        bool _isSolaLettura = false;

        RelayCommand _newCommand;
        RelayCommand _saveCommand;
        RelayCommand _deleteCommand;
        RelayCommand _addFeatureCommand;
        RelayCommand _removeFeatureCommand;
        RelayCommand _addUserCommand;
        RelayCommand _removeUserCommand;

        public GruppiFunzionaliViewModel()
        {
            this.DisplayName = "Gestione gruppi utenti";
        }

        /// <summary>
        /// The new group has Id 0 and is neither in the context nor in the list until Save, so
        /// moving away from it leaves nothing pending in the database.
        /// </summary>
        private void New()
        {
            try
            {
                CurrentGruppoFunzionale = new adm_GruppoFunzionale();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore creazione nuovo gruppo funzionale", ex);
            }
        }

        private void Save()
        {
            try
            {
                // The name is the only field checked; a blank or whitespace-only name stops here
                // before the context is touched.
                if (string.IsNullOrWhiteSpace(CurrentGruppoFunzionale.NomeGruppo))
                {
                    ShowExclamation("Inserire il nome del gruppo funzionale");
                    return;
                }

                // Captured before SaveChanges, so only a group that started unsaved is appended to
                // the list, even if the save fills in its Id.
                bool isNuovo = _currentGruppoFunzionale.Id == 0;
                if (isNuovo)
                {
                    db.GruppiFunzionali.Add(_currentGruppoFunzionale);
                }
                db.SaveChanges();
                if (isNuovo)
                {
                    // The group is appended at the end rather than sorted in, so the list stays in
                    // NomeGruppo order only until groups are created here.
                    LstGruppiFunzionali.Add(_currentGruppoFunzionale);
                }

                ShowInfo("Dati salvati correttamente");
            }
            catch (Exception ex)
            {
                // A new group that could not be stored leaves the context, so it is not inserted
                // by a later save; the next Save adds it again.
                if (_currentGruppoFunzionale.Id == 0) { db.Undo(_currentGruppoFunzionale); }
                HandleError(this, "Errore salvataggio dati", ex);
            }
        }

        /// <summary>
        /// Feature and user links are removed before the group itself, all in one SaveChanges. The
        /// group then leaves LstGruppiFunzionali and the selection is cleared.
        /// </summary>
        private void Delete()
        {
            try
            {
                if (AskQuestion("Eliminare il gruppo funzionale selezionato?") == MessageBoxResult.Yes)
                {
                    // LstFunzionalita and LstUtenti are the group's own link collections; removing
                    // them through their sets leaves no link pointing at the deleted group.
                    db.FunzionalitaGruppiFunzionali.RemoveRange(CurrentGruppoFunzionale.LstFunzionalita);
                    db.UtentiGruppiFunzionali.RemoveRange(CurrentGruppoFunzionale.LstUtenti);
                    db.GruppiFunzionali.Remove(CurrentGruppoFunzionale);
                    db.SaveChanges();
                    LstGruppiFunzionali.Remove(CurrentGruppoFunzionale);
                    CurrentGruppoFunzionale = null;
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione dati", ex);
                // Runs after the error is shown; the list removal and the clearing of the
                // selection only happen on success, so the group stays listed and selected.
                UndoDelete();
            }
        }
        
        /// <summary>
        /// The command is enabled only for a saved group (Id &gt; 0) with a feature chosen, so no
        /// link without a feature is queued. The link is saved at once; then the feature choice
        /// and read-only flag are cleared so the next grant starts fresh.
        /// Nothing here stops the same feature being granted twice.
        /// </summary>
        private void AddFeature()
        {
            try
            {
                // The link is built from navigation properties, so its keys come from the selected
                // feature and the current group when the context saves it.
                adm_GruppoFunzionaleFunzioanlita gruppoFunzionaleFunzionalita = new adm_GruppoFunzionaleFunzioanlita()
                {
                    Funzionalita = SelectedFunzionalita,
                    GruppoFunzionale = CurrentGruppoFunzionale,
                    SolaLettura = IsSolaLettura
                };

                db.FunzionalitaGruppiFunzionali.Add(gruppoFunzionaleFunzionalita);
                db.SaveChanges();
                SelectedFunzionalita = null;
                IsSolaLettura = false;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore aggiunta funzionalità al gruppo funzionale", ex);
            }
        }

        /// <summary>
        /// The id is the Id of a link in the group's LstFunzionalita, passed as the command
        /// parameter. An id not found there gives null, and removing null throws, which ends in the
        /// catch.
        /// </summary>
        private void RemoveFeature(int id)
        {
            try
            {
                if (AskQuestion("Eliminare la funzionalità da questo gruppo?") == MessageBoxResult.Yes)
                {
                    adm_GruppoFunzionaleFunzioanlita gruppoFunzionaleFunzionalita = CurrentGruppoFunzionale.LstFunzionalita.FirstOrDefault(x => x.Id == id);
                    db.FunzionalitaGruppiFunzionali.Remove(gruppoFunzionaleFunzionalita);
                    db.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione dati", ex);
                // Puts back the link that the failed save left marked Deleted, so a later save
                // does not remove it without the question being asked again.
                UndoDelete();
            }
        }

        /// <summary>
        /// Like AddFeature, this saves at once and relies on the command requiring a saved group
        /// and a chosen user. SelectedUtente is not cleared, so pressing again adds the same user
        /// another time.
        /// </summary>
        private void AddUtente()
        {
            try
            {
                adm_GruppoFunzionaleUtenti gruppoFunzionaleUtente = new adm_GruppoFunzionaleUtenti()
                    {
                        Utente = SelectedUtente,
                        GruppoFunzionale = CurrentGruppoFunzionale,
                    };
                db.UtentiGruppiFunzionali.Add(gruppoFunzionaleUtente);
                db.SaveChanges();
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore aggiunta utente al gruppo funzionale", ex);
            }
        }

        /// <summary>
        /// Same pattern as RemoveFeature, applied to the group's LstUtenti.
        /// </summary>
        private void RemoveUtente(int id)
        {
            try
            {
                if (AskQuestion("Eliminare l'utente dal gruppo?") == MessageBoxResult.Yes)
                {
                    adm_GruppoFunzionaleUtenti gruppoFunzionaleUtenti = CurrentGruppoFunzionale.LstUtenti.FirstOrDefault(x => x.Id == id);
                    db.UtentiGruppiFunzionali.Remove(gruppoFunzionaleUtenti);
                    db.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore eliminazione dati", ex);
                UndoDelete();
            }
        }

        /// <summary>
        /// After a failed delete, the group and links it marked deleted go back to their stored
        /// state, so a later save does not delete them.
        /// </summary>
        private void UndoDelete()
        {
            try
            {
                // ToList copies the entries before any state changes, so the loop does not walk
                // the tracker while db.Undo alters it. Every Deleted entry in the context is
                // restored, not only those of the current action.
                foreach (var entry in db.ChangeTracker.Entries().Where(x => x.State == EntityState.Deleted).ToList())
                {
                    db.Undo(entry.Entity);
                }
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento eliminazione dati", ex);
            }
        }



        #region Properties
        /// <summary>
        /// Setting it also raises FieldsEnabled, which turns the group's input fields on or off.
        /// </summary>
        public adm_GruppoFunzionale CurrentGruppoFunzionale
        {
            get { return _currentGruppoFunzionale; }
            set
            {
                _currentGruppoFunzionale = value;
                OnPropertyChanged(this.NameOf(p => p.CurrentGruppoFunzionale));
                OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
            }
        }

        public Boolean FieldsEnabled
        {
            get { return _currentGruppoFunzionale != null; }
        }

        /// <summary>
        /// Read-only can be toggled only when a group is current and the chosen feature has
        /// SolaLetturaAbilitabile set. Choosing a feature where it is false disables the toggle,
        /// and the SelectedFunzionalita setter also forces IsSolaLettura to false.
        /// </summary>
        public Boolean SolaLetturaEnabled
        {
            get { return FieldsEnabled && _selectedFunzionalita != null && _selectedFunzionalita.SolaLetturaAbilitabile; }
        }

        public ObservableCollection<adm_GruppoFunzionale> LstGruppiFunzionali
        {
            get
            {
                if (_lstGruppiFunzionali == null)
                {
                    // Loaded once on first read and ordered by NomeGruppo. The setter replaces the
                    // collection without raising a change.
                    _lstGruppiFunzionali = new ObservableCollection<adm_GruppoFunzionale>(db.GruppiFunzionali.OrderBy(x => x.NomeGruppo));
                }
                return _lstGruppiFunzionali;
            }
            set { _lstGruppiFunzionali = value; }
        }

        public IList<adm_ModuliApplicativi> LstModuliApplicativi
        {
            get
            {
                if (_lstModuliApplicativi == null)
                {
                    // Modules are read once for the view model's life.
                    _lstModuliApplicativi = db.ModuliApplicativi.OrderBy(x => x.Titolo).ToList();
                }
                return _lstModuliApplicativi;
            }
        }

        public IList<adm_FeatureApplicative> LstFunzionalita
        {
            get
            {
                // Returns null until a module is selected. After that, the module's features are
                // read once, ordered by Nome, and kept until the module changes.
                if (_lstFunzionalita == null && _selectedModulo != null)
                {
                    _lstFunzionalita = db.FeatureApplicative.Where(x=>x.FK_Modulo == _selectedModulo.Id).OrderBy(x=>x.Nome).ToList();
                }
                return _lstFunzionalita;
            }
        }

        public IList<adm_Utente> LstUtenti
        {
            get 
            {
                if (_lstUtenti == null)
                {
                    // Only users not flagged IsDeleted are offered, sorted by Cognome then Nome
                    // and loaded once.
                    _lstUtenti = db.Utenti.Where(x=>x.IsDeleted==false).OrderBy(x=>x.Cognome).ThenBy(x=>x.Nome).ToList();
                }

                return _lstUtenti;
            }
        }

        public adm_Utente SelectedUtente
        {
            get { return _selectedUtente; }
            set 
            {
                _selectedUtente = value;
            }
        }

        public adm_ModuliApplicativi SelectedModulo
        {
            get { return _selectedModulo; }
            set 
            { 
                _selectedModulo = value;
                // Clearing the cache and raising LstFunzionalita makes the binding read the getter
                // again. The getter then reloads for the new module, or returns null when the
                // module is null.
                _lstFunzionalita = null;
                OnPropertyChanged(this.NameOf(p => p.LstFunzionalita));
            }
        }

        public adm_FeatureApplicative SelectedFunzionalita
        {
            get { return _selectedFunzionalita; }
            set 
            { 
                _selectedFunzionalita = value;

                // A null choice leaves IsSolaLettura as it was; only a feature that cannot be
                // read-only forces it off.
                if (_selectedFunzionalita != null && !_selectedFunzionalita.SolaLetturaAbilitabile)
                    IsSolaLettura = false;

                OnPropertyChanged(this.NameOf(p => p.SelectedFunzionalita));
                OnPropertyChanged(this.NameOf(p => p.SolaLetturaEnabled));
            }
        }

        public Boolean IsSolaLettura
        {
            get { return _isSolaLettura; }
            set 
            { 
                _isSolaLettura = value;
                OnPropertyChanged(this.NameOf(p => p.IsSolaLettura));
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
                    _newCommand = new RelayCommand(param => this.New());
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
                    // Enabled while any group is current, whether saved or not.
                    _saveCommand = new RelayCommand(param => this.Save(), param => CurrentGruppoFunzionale != null);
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
                    // Only a saved group (Id > 0) can be deleted; an unsaved one is just replaced
                    // by the next New or selection.
                    _deleteCommand = new RelayCommand(param => this.Delete(), param => CurrentGruppoFunzionale != null && CurrentGruppoFunzionale.Id > 0);
                }
                return _deleteCommand;
            }
        }
        public ICommand AddFeatureCommand
        {
            get
            {
                if (_addFeatureCommand == null)
                {
                    _addFeatureCommand = new RelayCommand(param => this.AddFeature(), param => CurrentGruppoFunzionale != null && CurrentGruppoFunzionale.Id > 0 && SelectedFunzionalita != null);
                }
                return _addFeatureCommand;
            }
        }

        public ICommand AddUserCommand
        {
            get
            {
                if (_addUserCommand == null)
                {
                    _addUserCommand = new RelayCommand(param => this.AddUtente(), param => CurrentGruppoFunzionale != null && CurrentGruppoFunzionale.Id > 0 && SelectedUtente != null);
                }
                return _addUserCommand;
            }
        }

        public ICommand RemoveFeatureCommand
        {
            get
            {
                if (_removeFeatureCommand == null)
                {
                    // There is no CanExecute, so the command is always enabled. The parameter must
                    // be a boxed int; any other value makes the cast throw before RemoveFeature's
                    // try is reached.
                    _removeFeatureCommand = new RelayCommand(param => this.RemoveFeature((int)param));
                }
                return _removeFeatureCommand;
            }
        }

        public ICommand RemoveUserCommand
        {
            get
            {
                if (_removeUserCommand == null)
                {
                    // Same rule as RemoveFeatureCommand: the parameter is cast to int outside
                    // RemoveUtente's error handling.
                    _removeUserCommand = new RelayCommand(param => this.RemoveUtente((int)param));
                }
                return _removeUserCommand;
            }
        }
        #endregion
    }   
}
