/*
 * Links one course topic to one job role and is scoped to the risk-evaluation document current at
 * construction. The keys FK_argomento and FK_mansione map through ForeignKey attributes to the
 * Argomento and DettaglioMansione navigations, and IsValid requires the topic navigation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Link row assigning a course topic to a job role within a risk-evaluation document. The key
    /// is Id, as in the creating migration.
    /// </summary>
    [Table("mansioni_elenco_argomenti")]
    public class mansioni_elenco_argomenti : EntityBaseClass
    {
        public mansioni_elenco_argomenti()
        {
            // Taken from the shared ModelGlobals singleton at construction, so the current
            // document must be selected first.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public int FK_argomento { get; set; }
        public int FK_mansione { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // Only the topic is checked, through its navigation; FK_argomento alone, without
            // Argomento assigned or loaded, fails.
            if (Argomento == null)
            {
                ShowExclamation("Selezionare l'argomento");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("FK_mansione")]
        public virtual mansioni DettaglioMansione { get; set; }
        [ForeignKey("FK_argomento")]
        public virtual argomenti_corsi Argomento { get; set; }
        #endregion
    }
}
