/*
 * Entity Framework entity for a damage level of the current risk-evaluation document, with a
 * numeric value, a label and an active flag. Each editable property calls OnPropertyChanged on
 * set, with its name taken from NameOf. IsValid requires only a non-blank label.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Damage level of the risk matrix. The grade of a risk multiplies this valore by the
    /// probability valore. New levels start active.
    /// </summary>
    [Table("danno_rischio")]
    public class danno_rischio : EntityBaseClass
    {
        public danno_rischio()
        {
            attivo = true;
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        /// <summary>
        /// For this int property, GetPropertyName strips the boxing Convert and NameOf returns
        /// "valore".
        /// </summary>
        public int valore
        {
            get { return _valore; }
            set
            {
                _valore = value;
                OnPropertyChanged(this.NameOf(p => p.valore));
            }
        }
        private int _valore;
        public string livello
        {
            get { return _livello; }
            set
            {
                _livello = value;
                OnPropertyChanged(this.NameOf(p => p.livello));
            }
        }
        private string _livello;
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
            // Only livello is required; valore is accepted at any int, including 0 or a negative
            // number.
            if (string.IsNullOrWhiteSpace(livello))
            {
                ShowExclamation("Inserire il livello");
                return false;
            }
            return true;
        }

        #endregion
    }
}
