/*
 * Maps a health-surveillance entry with a description and an active flag, scoped to one
 * DocumentoValutazioneRischio. Each entry owns lists of linked exams and visits, held as
 * sorveglianza_sanitaria_elenco_esami and sorveglianza_sanitaria_elenco_visite rows. A new
 * instance takes its document id from ModelGlobals.Instance when it is built, as the two link
 * classes do, so entries built at the same time share the document that was current then.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.ObjectModel;

namespace VallaTix.DAL.Model
{
    [Table("sorveglianza_sanitaria")]
    public class sorveglianza_sanitaria : EntityBaseClass
    {
        /// <summary>
        /// Writes _attivo directly, so, unlike the setter, it raises no notification. The two
        /// collections are created here so items can be added to a new entry at once. The document
        /// id is read only once, so a later change in ModelGlobals does not update this instance.
        /// </summary>
        public sorveglianza_sanitaria()
        {
            _attivo = true;
            ElencoEsami = new ObservableCollection<sorveglianza_sanitaria_elenco_esami>();
            ElencoVisite = new ObservableCollection<sorveglianza_sanitaria_elenco_visite>();
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        private DocumentoValutazioneRischio _documentoValutazioneRischio;
        private string _descrizione;
        private bool _attivo;
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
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

        public string descrizione
        {
            get { return _descrizione; }
            set
            {
                _descrizione = value;
                OnPropertyChanged(this.NameOf(p => p.descrizione));
            }
        }

        public bool attivo
        {
            get { return _attivo; }
            set
            {
                _attivo = value;
                OnPropertyChanged(this.NameOf(p => p.attivo));
            }
        }

        /// <summary>
        /// Only the description is required; empty exam and visit lists are accepted.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrWhiteSpace(descrizione))
            {
                ShowExclamation("Inserire la descrizione");
                return false;
            }
            return true;
        }
        public virtual ObservableCollection<sorveglianza_sanitaria_elenco_esami> ElencoEsami { get; set; }
        public virtual ObservableCollection<sorveglianza_sanitaria_elenco_visite> ElencoVisite { get; set; }

    }

}
