/*
 * Entity Framework row linking an equipment item to a course, with a training-type value, stamped
 * with the current risk-evaluation document id when constructed. The navigations resolve through
 * FK_Attrezzatura and FK_Corso. IsValid requires only the course reference.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning a course to an equipment item within a risk-evaluation document.
    /// FK_TipoFormazione has no foreign key constraint.
    /// </summary>
    [Table("attrezzature_elenco_corsi")]
    public class attrezzature_elenco_corsi : EntityBaseClass
    {
        public attrezzature_elenco_corsi()
        {
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int FK_Attrezzatura { get; set; }
        public int FK_Corso { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        /// <summary>
        /// A plain int with change notification: new rows hold 0 until it is set, and IsValid does
        /// not check it.
        /// </summary>
        public int FK_TipoFormazione
        {
            get { return _fK_TipoFormazione; }
            set
            {
                _fK_TipoFormazione = value;
                OnPropertyChanged(this.NameOf(p => p.FK_TipoFormazione));
            }
        }
        private int _fK_TipoFormazione;
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // The course navigation is tested, not FK_Corso, so a key set without its reference
            // still fails.
            if (Corso == null)
            {
                ShowExclamation("Selezionare il corso");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("FK_Attrezzatura")]
        public virtual attrezzature Attrezzatura { get; set; }
        [ForeignKey("FK_Corso")]
        public virtual corsi Corso { get; set; }
        #endregion
    }
}
