/*
 * Represents a risk in the register of the current risk-evaluation document, with a name, an
 * active flag and its protective-equipment link rows. The constructor starts the risk active,
 * creates an empty LstDPI collection and sets the current document key. Setters store the value
 * and then call OnPropertyChanged. IsValid requires a non-blank name.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Risk register entry with its protective equipment (DPI). New risks start active.
    /// </summary>
    [Table("rischi")]
    public class rischi : EntityBaseClass
    {
        public rischi()
        {
            attivo = true;
            // Created empty so link rows can be added at once. RischiRepository.GetDPI reads these
            // links by querying the link table, not through this collection.
            LstDPI = new ObservableCollection<rischi_elenco_dpi>();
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
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // Whitespace-only names fail, the same as empty ones.
            if (string.IsNullOrWhiteSpace(nome))
            {
                ShowExclamation("Inserire il nome");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        public virtual ObservableCollection<rischi_elenco_dpi> LstDPI { get; set; }
        #endregion
    }
}
