/*
 * Stores one risk grade linking a probability level and a damage level, together with a
 * description, an active flag and three colour components, scoped to the current risk-evaluation
 * document. The constructor stamps the document id from the shared ModelGlobals singleton and
 * marks the grade active. Each editable field has a backing field and a setter that raises a
 * change notification for bindings. IsValid only requires a non-blank description.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Risk grade: one cell of the probability by damage matrix, with its colour (0-255
    /// components). Descrizione and Attivo are capitalised, unlike the other registers.
    /// </summary>
    [Table("gradi_rischio")]
    public class gradi_rischio : EntityBaseClass
    {
        public gradi_rischio()
        {
            Attivo = true;
            // Taken from the global current-document id when the object is built, so that id must
            // be selected first; loaded rows then receive their stored id.
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        /// <summary>
        /// FK_ProbabilitaRischio and FK_DannoRischio are tied to the Probabilita and Danno
        /// navigations by the ForeignKey attributes below; both are plain ints that start at 0 on a
        /// new grade.
        /// </summary>
        public int FK_ProbabilitaRischio { get; set; }
        public int FK_DannoRischio { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        public string Descrizione
        {
            get { return _descrizione; }
            set
            {
                _descrizione = value;
                OnPropertyChanged(this.NameOf(p => p.Descrizione));
            }
        }
        private string _descrizione;
        public bool Attivo
        {
            get { return _attivo; }
            set
            {
                _attivo = value;
                OnPropertyChanged(this.NameOf(p => p.Attivo));
            }
        }
        private bool _attivo;
        /// <summary>
        /// The setters store any int as given and nothing here limits the components, so code that
        /// builds a colour from them must keep each one within 0 to 255 itself.
        /// </summary>
        public int Color_R
        {
            get { return _color_R; }
            set
            {
                _color_R = value;
                OnPropertyChanged(this.NameOf(p => p.Color_R));
            }
        }
        private int _color_R;
        public int Color_G
        {
            get { return _color_G; }
            set
            {
                _color_G = value;
                OnPropertyChanged(this.NameOf(p => p.Color_G));
            }
        }
        private int _color_G;
        public int Color_B
        {
            get { return _color_B; }
            set
            {
                _color_B = value;
                OnPropertyChanged(this.NameOf(p => p.Color_B));
            }
        }
        private int _color_B;
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // Probability and damage are not looked at here; only the description is checked, so "
            // " or null fails and any visible text passes.
            if (string.IsNullOrWhiteSpace(Descrizione))
            {
                ShowExclamation("Inserire la descrizione");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        [ForeignKey("FK_ProbabilitaRischio")]
        public virtual probabilita_rischio Probabilita { get; set; }
        [ForeignKey("FK_DannoRischio")]
        public virtual danno_rischio Danno { get; set; }
        #endregion
    }
}
