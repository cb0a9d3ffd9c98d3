/*
 * Attachment row for a training event. The file can be stored as bytes in allegato or referenced
 * by PercorsoAllegato, with description and file name notifying the UI; id_evento_formazione is
 * the foreign key behind EventoFormazione.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("evento_formazione_elenco_allegati")]
    public class evento_formazione_elenco_allegati : EntityBaseClass
    {
        [Key][DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int id_evento_formazione { get; set; }
        public byte[] allegato { get; set; }
        string _descrizione; public string descrizione { get { return _descrizione; } set { _descrizione = value; OnPropertyChanged(this.NameOf(p => p.descrizione)); } }
        string _nomefile; public string nomefile { get { return _nomefile; } set { _nomefile = value; OnPropertyChanged(this.NameOf(p => p.nomefile)); } }
        string _percorsoAllegato; public string PercorsoAllegato { get { return _percorsoAllegato; } set { _percorsoAllegato = value; OnPropertyChanged(this.NameOf(p => p.PercorsoAllegato)); } }

        [ForeignKey("id_evento_formazione")]
        public virtual evento_formazione EventoFormazione { get; set; }

        /// <summary>
        /// Passes when either source exists: a non-empty byte array or a non-blank path. For
        /// example, a null array with a path set is valid, while an empty array with a blank path
        /// shows the warning and fails.
        /// </summary>
        public bool IsValid() {
            if ((allegato == null || allegato.Length == 0) && string.IsNullOrWhiteSpace(PercorsoAllegato)) { ShowExclamation("Nessun percorso di file è stato allegato (e non è presente un file caricato su database)"); return false; }
            return true;
        }
    }
}
