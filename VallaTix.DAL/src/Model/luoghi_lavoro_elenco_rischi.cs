/*
 * Records one risk on one workplace together with the grade given to it, notes and two aggregation
 * flags, scoped to the current risk-evaluation document. Three int keys map through ForeignKey
 * attributes to the LuogoLavoro, Rischio and GradoRischio navigations. Of these navigations, only
 * GradoRischio raises a change notification, so a bound view refreshes when the grade object is
 * swapped but not when Rischio is. IsValid requires both the risk and the grade.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Risk of a workplace with its risk grade, within a risk-evaluation document.
    /// </summary>
    [Table("luoghi_lavoro_elenco_rischi")]
    public class luoghi_lavoro_elenco_rischi : EntityBaseClass
    {
        public luoghi_lavoro_elenco_rischi()
        {
            // Copied from the global current-document id when the row is built; the workplace
            // side, FK_LuogoLavoro, is not set here and stays 0 until assigned.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int FK_LuogoLavoro { get; set; }
        public int FK_Rischio { get; set; }
        public int FK_GradoRischio { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        /// <summary>
        /// The Column attribute maps the capitalised property onto the lower-case note column, so
        /// renaming the property does not change the stored column.
        /// </summary>
        [Column("note")]
        public string Note
        {
            get { return _note; }
            set
            {
                _note = value;
                OnPropertyChanged(this.NameOf(p => p.Note));
            }
        }
        private string _note;
        /// <summary>
        /// Both flags start false on a new row; each setter raises its own notification, and
        /// nothing here ties one flag to the other.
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

        public bool IsValid()
        {
            // The risk is checked before the grade, so a row missing both shows only the risk
            // message; once the risk is chosen, the next call reports the missing grade.
            if (Rischio == null)
            {
                ShowExclamation("Selezionare il rischio");
                return false;
            }
            if (GradoRischio == null)
            {
                ShowExclamation("Selezionare il grado di rischio");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("FK_LuogoLavoro")]
        public virtual luoghi_lavoro LuogoLavoro { get; set; }
        [ForeignKey("FK_Rischio")]
        public virtual rischi Rischio { get; set; }
        [ForeignKey("FK_GradoRischio")]
        public virtual gradi_rischio GradoRischio
        {
            get { return _gradoRischio; }
            set
            {
                _gradoRischio = value;
                OnPropertyChanged(this.NameOf(p => p.GradoRischio));
            }
        }
        private gradi_rischio _gradoRischio;
        #endregion
    }
}
