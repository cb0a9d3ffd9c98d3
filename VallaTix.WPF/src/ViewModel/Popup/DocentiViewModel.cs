/*
 * Backs a teacher-picking popup. Unlike the other pickers, the constructor loads the active
 * teachers at once and clears their selection flags, so the list exists before the view binds.
 * Later reads of LstDocenti return the same cached list. Confirming is enabled while any teacher
 * is ticked and raises SelezioneCompletata; cancelling raises RequestClose.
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
    public class DocentiViewModel:ViewModelBase
    {
        #region Declaration


        TELLEZAModel _db;
        IList<docenti> _lstDocenti;
        RelayCommand _confermaCommand;
        RelayCommand _annullaCommand;
        #endregion

        #region Constructor
        public DocentiViewModel(TELLEZAModel db)
        {
            _db = db;
            // Reading LstDocenti here triggers the database load during construction, not on first
            // binding; IsSelected is then set to false for each loaded teacher.
            LstDocenti.ToList().ForEach(x => x.IsSelected = false);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Exceptions from SelezioneCompletata handlers are caught and reported through
        /// HandleError.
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
                HandleError(this, "Errore selezione docenti", ex);
            }
        }

        #endregion

        #region Properties
        public IList<docenti> LstDocenti
        {
            get
            {
                if (_lstDocenti == null)
                {
                    // Keeps only attivo teachers; unlike the other pickers, this getter leaves
                    // IsSelected alone and relies on the constructor to reset it.
                    _lstDocenti = DocentiRepository.Get(_db).Where(x => x.attivo).ToList();
                }
                return _lstDocenti;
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
                    // CanExecute recounts the ticked teachers at each evaluation; zero ticked
                    // keeps confirming disabled.
                    _confermaCommand = new RelayCommand(
                        param => Conferma(), param => LstDocenti.Count(x=>x.IsSelected)>0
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
