/*
 * Reads and stages changes to incarichi and their linked courses and competences, scoped to the
 * risk evaluation document currently selected in ModelGlobals.Instance. Get and both link-list
 * readers compare FK_DocumentoValutazioneRischio with IdDocumentoValutazioneRischioCorrente, so
 * their results change when that global id changes. Add, Delete and the link methods only stage
 * changes, and the caller must save them. Delete removes the row outright rather than setting a
 * flag.
 */
using VallaTix.DAL.Helpers;
using VallaTix.DAL.Model;
using System.Collections.Generic;
using System.Linq;

namespace VallaTix.DAL.Repository
{
    public static class IncarichiRepository
    {
        /// <summary>
        /// Returns only incarichi of the current document. With soloAttivi at its default of true,
        /// rows whose attivo is not true are dropped as well. The list is materialized before it is
        /// returned.
        /// </summary>
        public static IList<incarichi> Get(TELLEZAModel db, bool soloAttivi = true)
        {
            IQueryable<incarichi> query = from x in db.Incarichi
                                         where x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente
                                         select x;

            if (soloAttivi)
            {
                query = from x in query
                        where x.attivo == true
                        select x;
            }

            return query.ToList();
        }

        public static void Add(TELLEZAModel db, incarichi i)
        {
            db.Incarichi.Add(i);
        }

        public static void Delete(TELLEZAModel db, incarichi i)
        {
            db.Incarichi.Remove(i);
        }

        public static void AggiungiCorso(TELLEZAModel db, incarichi_elenco_corsi item)
        {
            db.IncarichiCorsi.Add(item);
        }

        public static void RimuoviCorso(TELLEZAModel db, incarichi_elenco_corsi item)
        {
            db.IncarichiCorsi.Remove(item);
        }

        public static void AggiungiCompetenza(TELLEZAModel db, incarichi_elenco_competenze item)
        {
            db.IncarichiCompetenze.Add(item);
        }

        public static void RimuoviCompetenza(TELLEZAModel db, incarichi_elenco_competenze item)
        {
            db.IncarichiCompetenze.Remove(item);
        }

        public static IList<incarichi_elenco_competenze> GetCompetenze(TELLEZAModel db, int idIncarico)
        {
            return (from x in db.IncarichiCompetenze
                    where x.incarico == idIncarico && x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente
                    orderby x.DettaglioCompetenza.nome
                    select x).ToList();
        }

        /// <summary>
        /// The return type is IEnumerable, but the result is already materialized by ToList, so
        /// enumerating it again does not query the database again.
        /// </summary>
        public static IEnumerable<incarichi_elenco_corsi> GetCorsi(TELLEZAModel db, int idIncarico)
        {
            return (from x in db.IncarichiCorsi
                    where x.incarico == idIncarico
                    && x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente
                    orderby x.DettaglioCorso.nome
                    select x).ToList();
        }
    }
}
