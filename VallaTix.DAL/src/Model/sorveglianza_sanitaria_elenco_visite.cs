/*
 * Maps one medical visit linked to a sorveglianza_sanitaria entry, with an int periodicita, under
 * a DocumentoValutazioneRischio whose id comes from ModelGlobals.Instance in the constructor. It
 * mirrors the exam link row: the same document scoping, the same notifying setters for the
 * document and periodicita, and the same id-or-object test in IsValid, here applied to visita and
 * DettaglioVisita.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("sorveglianza_sanitaria_elenco_visite")]
    public class sorveglianza_sanitaria_elenco_visite:EntityBaseClass
    {
        public sorveglianza_sanitaria_elenco_visite()
        {
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        private DocumentoValutazioneRischio _documentoValutazioneRischio;
        /// <summary>
        /// Defaults to 0, and IsValid does not check it, so a zero or negative period passes.
        /// </summary>
        private int _periodicita;
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int sorveglianza_sanitaria { get; set; }
        public int visita { get; set; }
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
        /// Checks run in order and the first failure wins. Example: sorveglianza_sanitaria = 5 with
        /// no DettaglioSorveglianzaSanitaria passes the first test, because a non-zero id is
        /// enough. Then visita = 0 with DettaglioVisita null fails with the visit message.
        /// </summary>
        public bool IsValid()
        {
            if (this.sorveglianza_sanitaria==0 && DettaglioSorveglianzaSanitaria==null)
            {
                ShowExclamation("Selezionare sorveglianza sanitaria");
                return false;
            }
            else if (this.visita == 0 && DettaglioVisita == null)
            {
                ShowExclamation("Selezionare la visita medica");
                return false;
            }
            return true;
        }
        [ForeignKey("sorveglianza_sanitaria")]
        public virtual sorveglianza_sanitaria DettaglioSorveglianzaSanitaria { get; set; }
        [ForeignKey("visita")]
        public virtual visite_mediche DettaglioVisita { get; set; }

    }

}
