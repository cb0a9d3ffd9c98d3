/*
 * Maps the assignment of a mansioni row to a dipendenti row, with a nullable percentuale and
 * optional dates, scoped to one DocumentoValutazioneRischio by FK_DocumentoValutazioneRischio. The
 * document reference and the two dates call OnPropertyChanged when set, while the ids, the
 * percentage and the navigation properties do not. IsValid requires both the role and the
 * percentage.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("assegnazione_mansione")]
    public class assegnazione_mansione:EntityBaseClass
    {
        private DocumentoValutazioneRischio _documentoValutazioneRischio;
        private DateTime? _data_inizio;
        private DateTime? _data_fine;
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int dipendente { get; set; }
        public int mansione { get; set; }
        /// <summary>
        /// Null means no percentage was entered, and IsValid rejects that; any number passes,
        /// including 0, because the value is not range-checked here.
        /// </summary>
        public int? percentuale { get; set; }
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

        /// <summary>
        /// Stops at the first failure: a missing DatiMansione object is reported before a missing
        /// percentuale, so each call shows at most one message. The role is checked through the
        /// navigation object, not through the mansione id.
        /// </summary>
        public bool IsValid()
        {
            if (this.DatiMansione==null)
            {
                ShowExclamation("Selezionare la mansione");
                return false;
            }
            else if (percentuale == null)
            {
                ShowExclamation("Assegnare la percentuale");
                return false;
            }
            return true;
        }
        [ForeignKey("dipendente")]
        public virtual dipendenti DatiDipendente { get; set; }
        [ForeignKey("mansione")]
        public virtual mansioni DatiMansione { get; set; }

    }

}
