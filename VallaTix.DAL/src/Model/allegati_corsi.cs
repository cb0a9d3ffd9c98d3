/*
 * Maps a course attachment row: the file's bytes, its description, file name and path, tied to a
 * corsi row through the corso id. The setters for description, file name and path each call
 * OnPropertyChanged with that property's name, while the bytes and the ids are plain properties.
 * IsValid decides whether the entry is complete.
 */
using EVNODOR.WPFUtils.ExtensionMethods;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VallaTix.DAL.Model
{
    [Table("allegati_corsi")]
    public class allegati_corsi:EntityBaseClass
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int corso { get; set; }
        public byte[] allegato { get; set; }

        private string _descrizione;

        public string descrizione
        {
            get { return _descrizione; }
            set
            {
                _descrizione = value;
                OnPropertyChanged(this.NameOf(p => p.descrizione));
            }
        }

        private string _nomefile;

        public string nomefile
        {
            get { return _nomefile; }
            set
            {
                _nomefile = value;
                OnPropertyChanged(this.NameOf(p => p.nomefile));
            }
        }

        [ForeignKey("corso")]
        public virtual corsi DettaglioCorso { get; set; }

        private string _percorsoAllegato;

        public string PercorsoAllegato
        {
            get { return _percorsoAllegato; }
            set
            {
                _percorsoAllegato = value;
                OnPropertyChanged(this.NameOf(p => p.PercorsoAllegato));
            }
        }


        /// <summary>
        /// Runs its checks in order, stops at the first failure, calls ShowExclamation with a
        /// message and returns false. A blank description fails first. After that, a record fails
        /// when it has no stored bytes (null or zero length) and also no non-blank
        /// PercorsoAllegato, so either source of the file is enough.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrWhiteSpace(_descrizione))
            {
                ShowExclamation("Inserire la descrizione");
                return false;
            }
            //se non ho l'allegato sul database e non ho il percorso di file seleionato
            else if (((allegato == null || allegato.Length==0) && string.IsNullOrWhiteSpace(this.PercorsoAllegato)))
            {
                ShowExclamation("Nessun percorso di file è stato allegato (e non è presente un file caricato su database)");
                return false;
            }
            return true;
        }

    }

}
