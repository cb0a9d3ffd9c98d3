/*
 * Backs a popup where the user ticks course topics and then confirms or cancels. The caller
 * supplies the list through LstArgomenti; nothing is loaded here, and the list starts empty.
 * Confirming only raises SelezioneCompletata, so the owner must read the ticked items itself.
 * Cancelling raises RequestClose.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VallaTix.WPF.ViewModel.Popup
{
    public class ArgomentiViewModel:ViewModelBase
    {
        #region Declaration


        TELLEZAModel _db;
        IList<argomenti_corsi> _lstArgomenti = new List<argomenti_corsi>();
        RelayCommand _confermaCommand;
        RelayCommand _annullaCommand;
        #endregion

        #region Constructor
        public ArgomentiViewModel(TELLEZAModel db)
        {
            _db = db;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Exceptions thrown by SelezioneCompletata handlers are caught here and reported through
        /// HandleError, so they never reach the command.
        /// </summary>
        void Conferma()
        {
            try
            {
                if (SelezioneCompletata != null)
                    SelezioneCompletata(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore selezione corsi", ex);
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Replacing the list raises no PropertyChanged, so bindings see the new list only if they
        /// read it afterwards.
        /// </summary>
        public IList<argomenti_corsi> LstArgomenti
        {
            get
            {
                return _lstArgomenti;
            }

            set
            {
                _lstArgomenti = value;
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Public so the owner can close the popup without the command; nothing happens if
        /// RequestClose has no subscriber.
        /// </summary>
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
                    // CanExecute counts the items marked IsSelected at each evaluation, so
                    // confirming stays disabled until at least one topic is ticked and is always
                    // disabled for an empty list.
                    _confermaCommand = new RelayCommand(
                        param => Conferma(), param => LstArgomenti.Count(x => x.IsSelected) > 0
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
