/*
 * Describes a safety procedure of the current risk-evaluation document: a name, a description, an
 * attachment kept as a path plus a display name, and an active flag. New instances take the
 * current document key and start active. Every setter stores its field and then calls
 * OnPropertyChanged. IsValid requires only a name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Safety procedure, with an optional attachment. New procedures start active.
    /// </summary>
    [Table("procedura")]
    public class procedura : EntityBaseClass
    {
        public procedura()
        {
            attivo = true;
            // Read once here from the shared current-document id. A later document switch does not
            // change an instance that already exists.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        public string nome
        {
            get { return _nome; }
            set
            {
                _nome = value;
                OnPropertyChanged(this.NameOf(p => p.nome));
            }
        }
        private string _nome;
        public string descrizione
        {
            get { return _descrizione; }
            set
            {
                _descrizione = value;
                OnPropertyChanged(this.NameOf(p => p.descrizione));
            }
        }
        private string _descrizione;
        public bool attivo
        {
            get { return _attivo; }
            set
            {
                _attivo = value;
                OnPropertyChanged(this.NameOf(p => p.attivo));
            }
        }
        private bool _attivo;
        /// <summary>
        /// The attachment path and attachment name are set independently, and nothing in this class
        /// keeps them in step. Both stay null until something assigns them.
        /// </summary>
        public string PercorsoAllegato
        {
            get { return _percorsoAllegato; }
            set
            {
                _percorsoAllegato = value;
                OnPropertyChanged(this.NameOf(p => p.PercorsoAllegato));
            }
        }
        private string _percorsoAllegato;
        public string NomeAllegato
        {
            get { return _nomeAllegato; }
            set
            {
                _nomeAllegato = value;
                OnPropertyChanged(this.NameOf(p => p.NomeAllegato));
            }
        }
        private string _nomeAllegato;
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // Only the name is checked. A blank description or a missing attachment still passes,
            // while a whitespace-only name fails.
            if (string.IsNullOrWhiteSpace(nome))
            {
                ShowExclamation("Inserire il nome");
                return false;
            }
            return true;
        }

        #endregion
    }
}
