/*
 * Wraps the risk grid for use in a popup and relays the picked grade to its owner. The grid is
 * created on the first read of Matrice, using the same context, and is subscribed to once. When a
 * cell is picked, the handler copies the grid's GradoRischio into this view model's GradoRischio
 * before raising GradoRischioSelezionato, so listeners can read the grade during the event.
 * Closing is requested separately through Chiudi.
 */
using System;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Repository;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository.Anagrafiche;
using VallaTix.WPF.ViewModel.Controlli;

namespace VallaTix.WPF.ViewModel.Popup
{
    public class SelezioneGradoRischioViewModel : ViewModelBase
    {
        #region Declaration
        public event EventHandler GradoRischioSelezionato;
        public event EventHandler RequestClose;

        TELLEZAModel _db;
        MatriceGradiRischioViewModel _matrice;


        #endregion
        #region Constructor
        public SelezioneGradoRischioViewModel(TELLEZAModel db)
        {
            _db = db;
        }
        #endregion
        #region Methods
        /// <summary>
        /// The sender is the grid that raised the event; exceptions from the copy or from
        /// downstream handlers go to HandleError.
        /// </summary>
        void _matrice_GradoRischioSelezionato(object sender, EventArgs e)
        {
            try {
                MatriceGradiRischioViewModel _vm = sender as MatriceGradiRischioViewModel;
                GradoRischio = _vm.GradoRischio;
                if (GradoRischioSelezionato != null)
                    GradoRischioSelezionato(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                HandleError(this, "Errore selezione grado di rischio", ex);
            }

        }
        #endregion
        #region Properties
        /// <summary>
        /// Created and subscribed only once. If an exception is caught, it is reported and the
        /// current field value is returned; _matrice stays null in that case, so the next read
        /// tries again.
        /// </summary>
        public MatriceGradiRischioViewModel Matrice
        {
            get
            {
                try
                {
                     if(_matrice == null)
                        {
                        _matrice = new MatriceGradiRischioViewModel(_db);
                        _matrice.GradoRischioSelezionato += _matrice_GradoRischioSelezionato;
                    }
                }
                catch (Exception ex)
                {
                    HandleError(this, "Errore selezione grado di rischio", ex);
                }
                return _matrice;
                
            }
            
        }
        /// <summary>
        /// A plain auto-property with no change notification; it stays null until a cell is picked.
        /// </summary>
        public gradi_rischio GradoRischio
        {
            get;
            set;
        }
        #endregion
        #region Commands
        public void Chiudi()
        {
            if (RequestClose != null)
                RequestClose(this, EventArgs.Empty);
        }

        #endregion
    }
}
