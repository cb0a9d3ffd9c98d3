/*
 * Edits risk grades chosen from a matrix. MatriceGradiRischioViewModel is built on the first read
 * of Matrice with this view model's context, and its GradoRischioSelezionato event makes the
 * matrix's GradoRischio the current item. Save inserts a grade whose id is 0 or marks an existing
 * one Modified, then clears the selection. Undo passes the grade to db.Undo and clears the
 * selection as well. The matrix and this view model share one context.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL;
using VallaTix.DAL.Model;
using VallaTix.WPF.ViewModel.Controlli;
using System;
using System.Windows.Input;
using VallaTix.DAL.Repository.Anagrafiche;
using EVNODOR.Commons.ExtensionMethods;
using VallaTix.DAL.Repository;

namespace VallaTix.WPF.ViewModel.Anagrafiche
{
    public class GradiRischioViewModel : WorkspaceViewModel
    {
        #region Fields

        RelayCommand _saveCommand;
        RelayCommand _undoCommand;
        MatriceGradiRischioViewModel _matrice = null;
        gradi_rischio _currentItem;


        /// <summary>
        /// Handed to the matrix when it is created, so the grades it offers and the saves done here
        /// go through one context.
        /// </summary>
        private TELLEZAModel db = ModelGlobals.Instance.GetNewDBModel();

        #endregion // Fields

        #region Constructors

        public GradiRischioViewModel()
        {
            DisplayName = "Grado di rischio";
            OpenOnce = true;
            BackgroundColor = new System.Windows.Media.SolidColorBrush(App.AnagraficheBackColor);
        }

        #endregion // Constructors

        #region Public Interface

        public gradi_rischio CurrentItem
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
            }
        }

        public bool FieldsEnabled
        {
            get
            {
                return _currentItem != null;
            }
        }

        public MatriceGradiRischioViewModel Matrice
        {
            get
            {
                if (_matrice == null)
                {
                    // Created once, on the first read; the handler is attached only here, so
                    // selections are received only from this instance.
                    _matrice = new MatriceGradiRischioViewModel(db);
                    _matrice.GradoRischioSelezionato += _matrice_GradoRischioSelezionato;
                }

                return _matrice;
            }
        }

        #endregion //Public Interface

        #region Private methods

        void _matrice_GradoRischioSelezionato(object sender, EventArgs e)
        {
            try
            {
                MatriceGradiRischioViewModel matrice = sender as MatriceGradiRischioViewModel;
                // The as cast gives null for any other sender type, and the resulting exception is
                // caught and reported by HandleError.
                CurrentItem = matrice.GradoRischio;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore selezione grado di rischio", ex);
            }
        }

        private void Save()
        {
            try
            {
                if (_currentItem.IsValid())
                {
                    // An id of 0 means the grade is not stored yet, so it is added. Otherwise it
                    // is marked Modified, so SaveChanges writes all its columns.
                    if (_currentItem.id == 0)
                    {
                        GradiRischioRepository.Add(db, _currentItem);
                    }
                    else
                    {
                        db.Entry(_currentItem).State = System.Data.Entity.EntityState.Modified;
                    }
                    db.SaveChanges();
                    CurrentItem = null;
                    // The message appears only after SaveChanges succeeds; an invalid grade stays
                    // selected and no message is shown.
                    ShowInfo("Dati salvati correttamente");
                }
            }
            catch (Exception ex)
            {
                // A new grade that could not be stored leaves the context, so a later Save does
                // not insert it along with another grade. Save can run with no grade selected.
                if (_currentItem != null && _currentItem.id == 0) { db.Undo(_currentItem); }
                HandleError(this, "Errore salvataggio grado di rischio", ex);
            }
        }

        private void Undo()
        {
            try
            {
                // After undoing, the selection is cleared, which disables the fields through
                // FieldsEnabled.
                db.Undo(_currentItem);
                CurrentItem = null;
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore annullamento modifiche grado di rischio", ex);
            }
        }
        #endregion

        #region Commands

        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    // Neither command has a CanExecute, so both stay enabled even while no grade
                    // is selected.
                    _saveCommand = new RelayCommand(
                        (param) => this.Save()
                    );
                }
                return _saveCommand;
            }
        }

        public ICommand UndoCommand
        {
            get
            {
                if (_undoCommand == null)
                {
                    _undoCommand = new RelayCommand(
                        (param) => this.Undo()
                    );
                }
                return _undoCommand;
            }
        }
        #endregion // Commands

    }
}
