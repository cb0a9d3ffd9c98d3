/*
 * Backs a course-picking popup. On first access, LstCorsi loads the active courses, clears their
 * selection flags, and keeps them for the life of the view model. The confirm command is enabled
 * only while at least one course is ticked, and it raises SelezioneCompletata so the owner can
 * read the ticked items. Cancelling raises RequestClose.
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
    public class CorsiViewModel : ViewModelBase
    {
        #region Declaration


        TELLEZAModel _db;
        IList<corsi> _lstCorsi;
        RelayCommand _confermaCommand;
        RelayCommand _annullaCommand;
        #endregion

        #region Constructor
        public CorsiViewModel(TELLEZAModel db)
        {
            _db = db;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Exceptions from SelezioneCompletata handlers are caught and reported through HandleError
        /// instead of propagating from the command.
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
        public IList<corsi> LstCorsi
        {
            get
            {
                if (_lstCorsi == null)
                {
                    // Courses not flagged attivo are left out. Resetting IsSelected afterwards
                    // means every popup opens with nothing ticked, whatever flag the loaded
                    // objects carried before.
                    _lstCorsi = CorsiRepository.Get(_db).Where(x => x.attivo).ToList();
                    foreach (var item in _lstCorsi)
                    {
                        item.IsSelected = false;
                    }
                }
                return _lstCorsi;
            }
            
        }
        #endregion

        #region Commands
        /// <summary>
        /// Raised with no data; the owner decides what closing means.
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
                    // CanExecute reads LstCorsi, so the first evaluation loads the courses if the
                    // view has not already done so. The count is taken fresh each time, with zero
                    // ticked meaning disabled.
                    _confermaCommand = new RelayCommand(
                        param => Conferma(), param => LstCorsi.Count(x => x.IsSelected) > 0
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
