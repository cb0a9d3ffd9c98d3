/*
 * Maps the assignment of an incarichi row to a dipendenti row over an optional start and end date,
 * scoped to one DocumentoValutazioneRischio through FK_DocumentoValutazioneRischio. The document
 * reference and both dates keep backing fields and call OnPropertyChanged when set. The ids and
 * the employee and task navigation properties are plain properties. IsValid checks only the task
 * selection.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("assegnazione_incarico")]
    public class assegnazione_incarico:EntityBaseClass
    {
        private DocumentoValutazioneRischio _documentoValutazioneRischio;
        private DateTime? _data_inizio;
        private DateTime? _data_fine;
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int incarico { get; set; }
        public int dipendente { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        /// <summary>
        /// This attribute applies to the DocumentoValutazioneRischio property below and binds it to
        /// the int id above. That id is not nullable, so a new instance holds 0 until it is set.
        /// </summary>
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

        public DateTime? data_inizio
        {
            get { return _data_inizio; }
            set
            {
                _data_inizio = value;
                OnPropertyChanged(this.NameOf(p => p.data_inizio));
            }
        }

        public DateTime? data_fine
        {
            get { return _data_fine; }
            set
            {
                _data_fine = value;
                OnPropertyChanged(this.NameOf(p => p.data_fine));
            }
        }
        [ForeignKey("dipendente")]
        public virtual dipendenti DatiDipendente { get; set; }
        [ForeignKey("incarico")]
        public virtual incarichi DatiIncarico { get; set; }

        /// <summary>
        /// Checks the DatiIncarico navigation object rather than the incarico id, so the task must
        /// be set as an object. The dates are not checked, so a data_fine earlier than data_inizio
        /// passes.
        /// </summary>
        public bool IsValid()
        {
            if (DatiIncarico==null)
            {
                ShowExclamation("Selezionare l'incarico!");
                return false;
            }
            return true;
        }

    }

}
