/*
 * Maps one exam linked to a sorveglianza_sanitaria entry, with an int periodicita, scoped to a
 * DocumentoValutazioneRischio whose id is taken from ModelGlobals.Instance when the object is
 * built. IsValid treats each reference as chosen when either its id is non-zero or its navigation
 * object is set. As a result, rows loaded with ids only and new rows holding only objects both
 * pass.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("sorveglianza_sanitaria_elenco_esami")]
    public class sorveglianza_sanitaria_elenco_esami:EntityBaseClass
    {
        public sorveglianza_sanitaria_elenco_esami()
        {
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        private DocumentoValutazioneRischio _documentoValutazioneRischio;
        /// <summary>
        /// A plain int, so a new row holds 0 until it is set, and IsValid does not check it.
        /// </summary>
        private int _periodicita;
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int sorveglianza_sanitaria { get; set; }
        public int esame { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        [ForeignKey("FK_DocumentoValutazioneRischio")]

        public DocumentoValutazioneRischio DocumentoValutazioneRischio
        {
            get { return _documentoValutazioneRischio; }
            set
            {
                _documentoValutazioneRischio = value;
                OnPropertyChanged(this.NameOf(p => p.DocumentoValutazioneRischio));
            }
        }

        public int periodicita
        {
            get { return _periodicita; }
            set
            {
                _periodicita = value;
                OnPropertyChanged(this.NameOf(p => p.periodicita));
            }
        }
        /// <summary>
        /// Zero counts as the unset value of the int ids. Example: esame = 0 with DettaglioEsame
        /// set passes, while esame = 0 with DettaglioEsame null fails with the exam message, but
        /// only after the surveillance check before it has passed.
        /// </summary>
        public bool IsValid()
        {
            if (this.sorveglianza_sanitaria==0 && DettaglioSorveglianzaSanitaria==null)
            {
                ShowExclamation("Selezionare sorveglianza sanitaria");
                return false;
            }
            else if (this.esame == 0 && DettaglioEsame == null)
            {
                ShowExclamation("Selezionare l'esame");
                return false;
            }
            return true;
        }
        [ForeignKey("sorveglianza_sanitaria")]
        public virtual sorveglianza_sanitaria DettaglioSorveglianzaSanitaria { get; set; }
        [ForeignKey("esame")]
        public virtual esame DettaglioEsame { get; set; }

    }

}
