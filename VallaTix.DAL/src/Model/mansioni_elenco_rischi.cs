/*
 * Records one risk on one job role with its grade, a note and an aggregation flag, scoped to the
 * current risk-evaluation document. The int keys mansione, rischio and FK_GradoRischio map through
 * ForeignKey attributes to DettaglioMansione, DettaglioRischio and GradoRischio. Of the
 * navigations, only GradoRischio raises a change notification, so a bound view refreshes when the
 * grade object is swapped. IsValid checks the risk before the grade.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Risk of a job role with its risk grade, within the current risk-evaluation document.
    /// </summary>
    [Table("mansioni_elenco_rischi")]
    public class mansioni_elenco_rischi : EntityBaseClass
    {
        public mansioni_elenco_rischi()
        {
            // Stamped from the shared current-document id at construction; the role key mansione
            // is not set here and stays 0 until assigned.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int mansione { get; set; }
        public int rischio { get; set; }
        public int FK_GradoRischio { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        /// <summary>
        /// Starts false on a new row; the setter raises a notification so bound checkboxes stay in
        /// step.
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
        /// <summary>
        /// Unlike the workplace and vehicle risk rows, Note carries no Column attribute here, so
        /// the column name follows the property name.
        /// </summary>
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
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // The risk is checked first, so a row missing both shows only the risk message; a
            // later call then reports the missing grade.
            if (DettaglioRischio == null)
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
        [ForeignKey("mansione")]
        public virtual mansioni DettaglioMansione { get; set; }
        [ForeignKey("rischio")]
        public virtual rischi DettaglioRischio { get; set; }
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
