/*
 * Backs an employee-picking popup. On first access, LstDipendenti loads the active employees with
 * no dimissal date and clears their selection flags. SelezioneGlobale ticks or unticks employees
 * in bulk, limited to DipendentiFiltrati when the view has supplied a non-empty filtered list.
 * Confirming is enabled while any loaded employee is ticked and raises SelezioneCompletata;
 * cancelling raises RequestClose.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VallaTix.WPF.ViewModel.Popup
{
    public class DipendentiViewModel:ViewModelBase
    {
        #region Declaration


        TELLEZAModel _db;
        IList<dipendenti> _lstDipendenti;
        RelayCommand _confermaCommand;
        RelayCommand _annullaCommand;
        /// <summary>
        /// Holds the last value given to the select-all toggle; it is not recalculated when
        /// individual items are ticked or unticked.
        /// </summary>
        bool _selezioneGlobale;
        #endregion

        #region Constructor
        public DipendentiViewModel(TELLEZAModel db)
        {
            _db = db;
        }
        #endregion

        #region Methods
        void Conferma()
        {
            try
            {
                if (SelezioneCompletata != null)
                    SelezioneCompletata(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                // Exceptions from SelezioneCompletata handlers are caught and reported through
                // HandleError.
                HandleError(this, "Errore selezione dipendenti", ex);
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// The setter pushes the value onto the items; the getter only returns the stored toggle.
        /// </summary>
        public bool SelezioneGlobale
        {
            get
            {
                return _selezioneGlobale;
            }
            set
            {
                _selezioneGlobale = value;
                // With 50 loaded employees and 3 in DipendentiFiltrati, setting true ticks only
                // those 3; with the filter null or empty, all 50 are set. The else branch reads
                // the field directly, so LstDipendenti must have been read first.
                if (DipendentiFiltrati != null && DipendentiFiltrati.Count() > 0)
                {
                    foreach (var item in DipendentiFiltrati)
                    {
                        item.IsSelected = value;
                    }
                }
                else
                {
                    foreach (var item in _lstDipendenti)
                    {
                        item.IsSelected = value;
                    }
                }
            }
        }

        /// <summary>
        /// Set from outside, not computed here; null or empty means select-all applies to the whole
        /// list.
        /// </summary>
        public List<dipendenti> DipendentiFiltrati
        {
            get;
            set;
        }
        public IList<dipendenti> LstDipendenti
        {
            get
            {
                if (_lstDipendenti == null)
                {
                    // Both conditions must hold: the employee is flagged attivo and
                    // data_dimissioni has no value.
                    _lstDipendenti = DipendentiRepository.Get(_db)
                        .Where(x => x.attivo && !x.data_dimissioni.HasValue).ToList();
                    foreach (var item in _lstDipendenti)
                    {
                        item.IsSelected = false;
                    }
                }
                return _lstDipendenti;
            }
            
        }
        #endregion

        #region Commands
        public void Chiudi()
        {

            if (RequestClose != null)
                RequestClose(this, EventArgs.Empty);
        }
        public event EventHandler SelezioneCompletata;
        public event EventHandler RequestClose;
        public System.Windows.Input.ICommand ConfermaCommand
        {
            get 
            {
                if (_confermaCommand == null)
                {
                    // Counts over the whole list rather than the filtered one, so an employee
                    // ticked and then filtered out still enables confirmation.
                    _confermaCommand = new RelayCommand(
                        param => Conferma(), param => LstDipendenti.Count(x=>x.IsSelected)>0
                        );
                }
                return _confermaCommand;
            }
        }
        public System.Windows.Input.ICommand AnnullaCommand
        {
            get
            {
                if (_annullaCommand == null)
                {
                    _annullaCommand = new RelayCommand(
                        param => Chiudi()
                        );
                }
                return _annullaCommand;
            }
        }

        #endregion
    }
}
