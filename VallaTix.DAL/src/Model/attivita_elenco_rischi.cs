/*
 * Entity Framework row tying an activity to a risk and a risk grade, stamped with the current
 * risk-evaluation document id when constructed. The two aggregation flags and the grade navigation
 * call OnPropertyChanged on each set, so bound views track them. IsValid requires both a risk and
 * a grade.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Risk of an activity with its risk grade, within the current risk-evaluation
    /// document. The grade navigation is DettaglioGradoRischio here, GradoRischio on the other risk
    /// lists.
    /// </summary>
    [Table("attivita_elenco_rischi")]
    public class attivita_elenco_rischi : EntityBaseClass
    {
        public attivita_elenco_rischi()
        {
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int attivita { get; set; }
        public int rischio { get; set; }
        /// <summary>
        /// Nullable, so the column may be empty, but IsValid still refuses a row without a grade.
        /// </summary>
        public int? FK_GradoRischio { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        /// <summary>
        /// The setter notifies on every assignment, even when the value is unchanged. NameOf yields
        /// "aggregato_mansioni" because GetPropertyName unwraps the Convert that boxing the bool
        /// adds.
        /// </summary>
        public bool aggregato_mansioni
        {
            get { return _aggregato_mansioni; }
            set
            {
                _aggregato_mansioni = value;
                OnPropertyChanged(this.NameOf(p => p.aggregato_mansioni));
            }
        }
        private bool _aggregato_mansioni;
        public bool aggregato_attivita
        {
            get { return _aggregato_attivita; }
            set
            {
                _aggregato_attivita = value;
                OnPropertyChanged(this.NameOf(p => p.aggregato_attivita));
            }
        }
        private bool _aggregato_attivita;
        #endregion

        #region Metodi

        /// <summary>
        /// Risk is checked before grade. A row missing both shows only the risk message and returns
        /// false; the grade is checked on a later call.
        /// </summary>
        public bool IsValid()
        {
            if (DettaglioRischio == null)
            {
                ShowExclamation("Selezionare il rischio");
                return false;
            }
            if (DettaglioGradoRischio == null)
            {
                ShowExclamation("Selezionare il grado di rischio");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("attivita")]
        public virtual attivita DettaglioAttivita { get; set; }
        [ForeignKey("rischio")]
        public virtual rischi DettaglioRischio { get; set; }
        /// <summary>
        /// Only this navigation notifies on set, so a binding on the grade updates when another
        /// gradi_rischio is assigned; the rischio navigation does not notify.
        /// </summary>
        [ForeignKey("FK_GradoRischio")]
        public virtual gradi_rischio DettaglioGradoRischio
        {
            get { return _dettaglioGradoRischio; }
            set
            {
                _dettaglioGradoRischio = value;
                OnPropertyChanged(this.NameOf(p => p.DettaglioGradoRischio));
            }
        }
        private gradi_rischio _dettaglioGradoRischio;
        #endregion
    }
}
