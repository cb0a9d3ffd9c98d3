/*
 * Builds a probability-by-damage risk grid from the database and reports which cell the user
 * picked. The constructor runs InitMatrice once. It makes one row per probability level, highest
 * valore first, and one cell per damage level, lowest valore first. Each cell holds the grade
 * stored for that pair, or, when none exists, a new unsaved grade labelled with the two levels. A
 * cell's command raises the cell's own event; the matrix handles it by setting Selezione, which
 * sets GradoRischio and raises the matrix's GradoRischioSelezionato.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using VallaTix.DAL.Repository.Anagrafiche;
using System.Windows;

namespace VallaTix.WPF.ViewModel.Controlli
{
    public class MatriceGradiRischioViewModel : ViewModelBase
    {
        #region Declarations
        /// <summary>
        /// Raised every time GradoRischio is set, so picking a cell reaches subscribers through
        /// this event.
        /// </summary>
        public event EventHandler GradoRischioSelezionato;

        /// <summary>
        /// Context supplied by the owner and used for every repository read; nothing here creates
        /// or disposes it.
        /// </summary>
        VallaTix.DAL.Model.TELLEZAModel db;
        List<ProbabilitaRischioHelper> _lstItemsMatrice;
        List<probabilita_rischio> _lstProbabilita;
        List<danno_rischio> _lstDanni;
        DannoRischioHelper _selezione;
        gradi_rischio _gradoRischio;
        #endregion
        #region Constructor
        public MatriceGradiRischioViewModel(VallaTix.DAL.Model.TELLEZAModel _db)
        {
            db = _db;
            InitMatrice();
        }
        #endregion
        #region Methods
        public List<ProbabilitaRischioHelper> LstItemsMatrice
        {
            get
            {
                return _lstItemsMatrice;
            }

            set
            {
                _lstItemsMatrice = value;
            }
        }
        public List<probabilita_rischio> LstProbabilita
        {
            get
            {
                if (_lstProbabilita == null)
                    _lstProbabilita = ProbabilitaRischioRepository.Get(db, true).OrderByDescending(x => x.valore).ToList();

                return _lstProbabilita;
            }

        }

        public List<danno_rischio> LstDanni
        {
            get
            {
                if (_lstDanni == null)
                {
                    // Ascending order means each row's first cell has the lowest damage value.
                    _lstDanni = DannoRischioRepository.Get(db, true).OrderBy(x => x.valore).ToList();
                }
                return _lstDanni;
            }

        }
        /// <summary>
        /// Builds the grid with one grade lookup per pair, so 4 probability levels and 5 damage
        /// levels give 20 cells and 20 queries. If an exception occurs, it is passed to HandleError
        /// and the grid keeps only the rows completed before it.
        /// </summary>
        void InitMatrice()
        {
            try
            {
                _lstItemsMatrice = new List<ProbabilitaRischioHelper>();
                foreach (var pr in LstProbabilita)
                {
                    ProbabilitaRischioHelper item = new ProbabilitaRischioHelper()
                    {
                        ProbabilitaRischio = pr,
                        LstDanni = new List<DannoRischioHelper>()
                    };
                    foreach (var dr in LstDanni)
                    {
                        DannoRischioHelper drItem = new DannoRischioHelper()
                        {
                            DannoRischio = dr
                        };
                        // Returns null when no grade is stored for this probability and damage
                        // pair.
                        gradi_rischio grData = GradiRischioRepository.GetByProbabilitaEDanno(db, pr.id, dr.id);
                        if (grData != null)
                        {
                            drItem.GradoRischioAssociato = grData;
                        }
                        else
                        {
                            // The placeholder is not added to the context here; its description
                            // joins the two livello values, so levels 3 and 2 give "3/2".
                            drItem.GradoRischioAssociato = new gradi_rischio()
                            {
                                Descrizione = $"{pr.livello}/{dr.livello}",
                                Probabilita = pr,
                                Danno = dr
                            };
                        }
                        // Every cell feeds the same handler, and the cell passes itself as sender,
                        // so the matrix can tell which cell was picked.
                        drItem.GradoRischioSelezionato += drItem_GradoRischioSelezionato;

                        item.LstDanni.Add(drItem);
                    }
                    _lstItemsMatrice.Add(item);
                }
            }
                catch (Exception ex)
                {
                    HandleError(this, "Errore inizializzazione matrice rischio", ex);
                }
            
            
        }
        void drItem_GradoRischioSelezionato(object sender, EventArgs e)
        {
            // The as-cast yields the DannoRischioHelper that raised the event, or null for any
            // other sender type.
            Selezione = sender as DannoRischioHelper;
        }

        /// <summary>
        /// Setting this copies the cell's grade into GradoRischio, so one assignment records the
        /// cell and notifies subscribers.
        /// </summary>
        public DannoRischioHelper Selezione
        {
            get
            {
                return _selezione;
            }

            set
            {
                _selezione = value;
                GradoRischio = _selezione.GradoRischioAssociato;

            }
        }

        /// <summary>
        /// Raises no PropertyChanged; code outside learns of a change only through
        /// GradoRischioSelezionato.
        /// </summary>
        public gradi_rischio GradoRischio
        {
            get
            {
                return _gradoRischio;
            }

            set
            {
                _gradoRischio = value;
                if (GradoRischioSelezionato != null)
                {
                    GradoRischioSelezionato(this, EventArgs.Empty);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// One grid cell: a damage level plus the grade for its row's probability. Its command forwards
    /// the pick through GradoRischioSelezionato.
    /// </summary>
    public class DannoRischioHelper : ViewModelBase
    {
        #region Declarations
        public event EventHandler GradoRischioSelezionato;

        RelayCommand _selectGradoRischioCommand;
        gradi_rischio _gradoRischioAssociato;
        #endregion
        #region Constructors
        #endregion
        #region Methods
        public gradi_rischio GradoRischioAssociato
        {
            get
            {
                return _gradoRischioAssociato;
            }

            set
            {
                _gradoRischioAssociato = value;
                // Notifies bindings so the cell redraws when its grade is replaced.
                OnPropertyChanged(this.NameOf(p => p.GradoRischioAssociato));

            }
        }
        void SelectGradoRischio()
        {
            if (GradoRischioSelezionato != null)
                GradoRischioSelezionato(this, EventArgs.Empty);
        }
        #endregion
        #region Properties
        public danno_rischio DannoRischio
        {
            get; set;
        }
        public ICommand SelectGradoRischioCommand
        {
            get
            {
                if (_selectGradoRischioCommand == null)
                {
                    // Created once, on first read. CanExecute is false while no grade is
                    // associated; after InitMatrice every cell has either a stored grade or a
                    // placeholder.
                    _selectGradoRischioCommand = new RelayCommand(param => SelectGradoRischio(), 
                        param => _gradoRischioAssociato != null );

                }
                return _selectGradoRischioCommand;
            }
        }


        #endregion
    }
    /// <summary>
    /// One grid row: a probability level and its cells, in damage order.
    /// </summary>
    public class ProbabilitaRischioHelper
    {
        public probabilita_rischio ProbabilitaRischio { get; set; }
        public List<DannoRischioHelper> LstDanni { get; set; }
    }
    
}
