/*
 * Reads and stages changes to training events and their linked attachments, courses, topics,
 * employees and teachers, and turns events into flat DatiCorsoEffettuato rows for display.
 * Deleting an event only sets IsDeleted, while the child link rows are removed outright. Get and
 * both Ricerca overloads skip soft-deleted events. Each Ricerca builds a query, narrows it, sorts
 * it by start date and passes the events to ConvertiEventi. ConvertiEventi joins each event's
 * related names into newline-separated text and computes the next due date of periodic courses and
 * topics. The Get*Evento methods load one event's link rows, sorted for display.
 */
using VallaTix.DAL.Helpers;
using VallaTix.DAL.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VallaTix.DAL.Repository
{
    /// <summary>
    /// All methods work on the caller's TELLEZAModel. Only Delete saves; every other change is staged
    /// until the caller calls SaveChanges.
    /// </summary>
    public static class EventiFormazioneRepository
    {
        /// <summary>
        /// Returns an unexecuted query, so callers can add more filters before it runs against the
        /// database. Rows with IsDeleted set are left out, and results come in ascending start-date
        /// order.
        /// </summary>
        public static IQueryable<evento_formazione> Get(TELLEZAModel db)
        {
            return from x in db.EventiFormazione
                   where x.IsDeleted == false
                   orderby x.data_inizio
                   select x;
        }

        /// <summary>
        /// The event is only staged on the context, so a Get query against the database will not
        /// return it until the caller saves.
        /// </summary>
        public static void Add(TELLEZAModel db, evento_formazione item)
        {
            db.EventiFormazione.Add(item);
        }

        /// <summary>
        /// This is a soft delete: the row stays in the table with IsDeleted set, and Get and both
        /// Ricerca overloads filter on that flag. Because SaveChanges saves the whole context, any
        /// other changes the caller staged on db are written at the same time.
        /// </summary>
        public static void Delete(TELLEZAModel db, evento_formazione item)
        {
            item.IsDeleted = true;

            db.SaveChanges();
        }

        public static void AggiungiAllegato(TELLEZAModel db, evento_formazione_elenco_allegati item)
        {
            db.AllegatiEventiFormazione.Add(item);
        }

        /// <summary>
        /// Unlike Delete for events, this and the other Rimuovi methods mark link rows for physical
        /// removal. The removal happens on the caller's SaveChanges.
        /// </summary>
        public static void RimuoviAllegato(TELLEZAModel db, evento_formazione_elenco_allegati item)
        {
            db.AllegatiEventiFormazione.Remove(item);
        }

        public static void AggiungiCorso(TELLEZAModel db, evento_formazione_elenco_corsi item)
        {
            db.CorsiEventiFormazione.Add(item);
        }

        public static void RimuoviCorso(TELLEZAModel db, evento_formazione_elenco_corsi item)
        {
            db.CorsiEventiFormazione.Remove(item);
        }

        public static void AggiungiArgomento(TELLEZAModel db, evento_formazione_elenco_argomenti item)
        {
            db.ArgomentiEventiFormazione.Add(item);
        }

        public static void RimuoviArgomento(TELLEZAModel db, evento_formazione_elenco_argomenti item)
        {
            db.ArgomentiEventiFormazione.Remove(item);
        }

        public static void AggiungiDipendente(TELLEZAModel db, evento_formazione_elenco_dipendenti item)
        {
            db.DipendentiEventiFormazione.Add(item);
        }

        public static void RimuoviDipendente(TELLEZAModel db, evento_formazione_elenco_dipendenti item)
        {
            db.DipendentiEventiFormazione.Remove(item);
        }

        public static void AggiungiDocente(TELLEZAModel db, evento_formazione_elenco_docenti item)
        {
            db.DocentiEventiFormazione.Add(item);
        }

        public static void RimuoviDocente(TELLEZAModel db, evento_formazione_elenco_docenti item)
        {
            db.DocentiEventiFormazione.Remove(item);
        }

        /// <summary>
        /// Builds one DatiCorsoEffettuato per event and keeps the order in which the events arrive,
        /// so callers sort first. Courses, topics, teachers and employees are each flattened into
        /// one string with entries separated by \r\n. A separator is added only once the text so
        /// far holds non-whitespace characters. Employee names are filled only when
        /// popolaDipendenti is true, and then lstDipendentiFiltro must be non-null. With
        /// popolaDipendenti false, Dipendenti is an empty string.
        /// </summary>
        private static IList<DatiCorsoEffettuato> ConvertiEventi(IEnumerable<evento_formazione> lstEventi, bool popolaDipendenti = false,
            IEnumerable<dipendenti> lstDipendentiFiltro = null)
        {
            List<DatiCorsoEffettuato> lstRit = new List<DatiCorsoEffettuato>();

            foreach (evento_formazione eventoFormazioneDaOutput in lstEventi)
            {
                DatiCorsoEffettuato datiCorsoEffettuato = new DatiCorsoEffettuato
                {
                    DataInizio = eventoFormazioneDaOutput.data_inizio,
                    DurataOre = eventoFormazioneDaOutput.durata_ore,
                    RifVerbale = eventoFormazioneDaOutput.riferimento_verbale,
                    Commenti = eventoFormazioneDaOutput.commenti
                };

                // SedeCorso is read for every event, so each event needs a related SedeCorso row.
                datiCorsoEffettuato.SedeCorso = eventoFormazioneDaOutput.SedeCorso.descrizione;

                datiCorsoEffettuato.CorsiEffettuati = String.Empty;
                foreach (evento_formazione_elenco_corsi eventoFormazioneElencoCorsiDaOutput in eventoFormazioneDaOutput.Corsi)
                {
                    if (!String.IsNullOrWhiteSpace(datiCorsoEffettuato.CorsiEffettuati))
                    {
                        datiCorsoEffettuato.CorsiEffettuati += "\r\n";
                    }

                    // A next due date is computed only when the event has a start date, the course
                    // detail is present and at least one period field is set. Otherwise the course
                    // is listed by name alone.
                    DateTime? dataProssimoCorso = null;
                    if (datiCorsoEffettuato.DataInizio.HasValue && (eventoFormazioneElencoCorsiDaOutput.DettaglioCorso != null)
                        && ((eventoFormazioneElencoCorsiDaOutput.DettaglioCorso.periodicitaAnni != null)
                        || (eventoFormazioneElencoCorsiDaOutput.DettaglioCorso.PeriodicitaMesi != null)
                        || (eventoFormazioneElencoCorsiDaOutput.DettaglioCorso.PeriodicitaGiorni != null)
                        ))
                    {
                        // Periods are added to the start date in the order years, months, then
                        // days. For example, years 1 and months 6 give the start plus 18 months,
                        // and then any days are added. AddMonths turns a day past the end of the
                        // target month, such as the 31st, into that month's last day before the
                        // days are added.
                        dataProssimoCorso = eventoFormazioneDaOutput.data_inizio;

                        if (eventoFormazioneElencoCorsiDaOutput.DettaglioCorso.periodicitaAnni != null)
                        {
                            dataProssimoCorso = dataProssimoCorso.Value.AddYears(eventoFormazioneElencoCorsiDaOutput.DettaglioCorso.periodicitaAnni.Value);
                        }

                        if (eventoFormazioneElencoCorsiDaOutput.DettaglioCorso.PeriodicitaMesi != null)
                        {
                            dataProssimoCorso = dataProssimoCorso.Value.AddMonths(eventoFormazioneElencoCorsiDaOutput.DettaglioCorso.PeriodicitaMesi.Value);
                        }

                        if (eventoFormazioneElencoCorsiDaOutput.DettaglioCorso.PeriodicitaGiorni != null)
                        {
                            dataProssimoCorso = dataProssimoCorso.Value.AddDays(eventoFormazioneElencoCorsiDaOutput.DettaglioCorso.PeriodicitaGiorni.Value);
                        }
                    }

                    if (dataProssimoCorso.HasValue)
                    {
                        // ToShortDateString formats the date in the current culture of the running
                        // thread.
                        datiCorsoEffettuato.CorsiEffettuati += String.Format("{0} (Prox. {1})",
                            eventoFormazioneElencoCorsiDaOutput.DettaglioCorso.nome, dataProssimoCorso.Value.ToShortDateString());
                    }
                    else
                    {
                        datiCorsoEffettuato.CorsiEffettuati += eventoFormazioneElencoCorsiDaOutput.DettaglioCorso.nome;
                    }
                }

                datiCorsoEffettuato.ArgomentiTrattati = String.Empty;
                foreach (evento_formazione_elenco_argomenti eventoFormazioneElencoArgomentoDaOutput in eventoFormazioneDaOutput.Argomenti)
                {
                    if (!String.IsNullOrWhiteSpace(datiCorsoEffettuato.ArgomentiTrattati))
                    {
                        datiCorsoEffettuato.ArgomentiTrattati += "\r\n";
                    }

                    // Topics use the same next-date rule as courses, reading the period fields
                    // from the linked Argomento.
                    DateTime? dataProssimoCorso = null;
                    if (datiCorsoEffettuato.DataInizio.HasValue && (eventoFormazioneElencoArgomentoDaOutput.Argomento != null)
                        && ((eventoFormazioneElencoArgomentoDaOutput.Argomento.periodicitaAnni != null)
                        || (eventoFormazioneElencoArgomentoDaOutput.Argomento.PeriodicitaMesi != null)
                        || (eventoFormazioneElencoArgomentoDaOutput.Argomento.PeriodicitaGiorni != null)
                        ))
                    {
                        dataProssimoCorso = eventoFormazioneDaOutput.data_inizio;

                        if (eventoFormazioneElencoArgomentoDaOutput.Argomento.periodicitaAnni != null)
                        {
                            dataProssimoCorso = dataProssimoCorso.Value.AddYears(eventoFormazioneElencoArgomentoDaOutput.Argomento.periodicitaAnni.Value);
                        }

                        if (eventoFormazioneElencoArgomentoDaOutput.Argomento.PeriodicitaMesi != null)
                        {
                            dataProssimoCorso = dataProssimoCorso.Value.AddMonths(eventoFormazioneElencoArgomentoDaOutput.Argomento.PeriodicitaMesi.Value);
                        }

                        if (eventoFormazioneElencoArgomentoDaOutput.Argomento.PeriodicitaGiorni != null)
                        {
                            dataProssimoCorso = dataProssimoCorso.Value.AddDays(eventoFormazioneElencoArgomentoDaOutput.Argomento.PeriodicitaGiorni.Value);
                        }
                    }

                    if (dataProssimoCorso.HasValue)
                    {
                        // Each topic entry starts with "- ", whether or not it has a next date.
                        datiCorsoEffettuato.ArgomentiTrattati += String.Format("- {0} (Prox. {1})",
                            eventoFormazioneElencoArgomentoDaOutput.Argomento.nome, dataProssimoCorso.Value.ToShortDateString());
                    }
                    else
                    {
                        datiCorsoEffettuato.ArgomentiTrattati = datiCorsoEffettuato.ArgomentiTrattati + "- " + eventoFormazioneElencoArgomentoDaOutput.Argomento.nome;
                    }
                }

                datiCorsoEffettuato.Docenti = String.Empty;
                foreach (evento_formazione_elenco_docenti eventoFormazioneElencoDocentiDaOutput in eventoFormazioneDaOutput.Docenti)
                {
                    if (!String.IsNullOrWhiteSpace(datiCorsoEffettuato.Docenti))
                    {
                        datiCorsoEffettuato.Docenti += "\r\n";
                    }

                    // Teachers appear as surname then name, one per line, in the order of the
                    // Docenti collection.
                    datiCorsoEffettuato.Docenti = datiCorsoEffettuato.Docenti + eventoFormazioneElencoDocentiDaOutput.DettaglioDocente.cognome + " "
                        + eventoFormazioneElencoDocentiDaOutput.DettaglioDocente.nome;
                }

                datiCorsoEffettuato.Dipendenti = String.Empty;
                if (popolaDipendenti)
                {
                    foreach (evento_formazione_elenco_dipendenti eventoFormazioneElencoDipendentiDaOutput in eventoFormazioneDaOutput.Dipendenti)
                    {
                        // An empty filter list means no employee filter. Otherwise only employees
                        // found by Contains in the filter list are kept.
                        if (lstDipendentiFiltro.Count() == 0 || lstDipendentiFiltro.Contains(eventoFormazioneElencoDipendentiDaOutput.DettaglioDipendente))
                        {
                            if (!String.IsNullOrWhiteSpace(datiCorsoEffettuato.Dipendenti))
                            {
                                datiCorsoEffettuato.Dipendenti += "\r\n";
                            }

                            datiCorsoEffettuato.Dipendenti = datiCorsoEffettuato.Dipendenti + eventoFormazioneElencoDipendentiDaOutput.DettaglioDipendente.cognome + " "
                                + eventoFormazioneElencoDipendentiDaOutput.DettaglioDipendente.nome;
                        }
                    }
                }

                lstRit.Add(datiCorsoEffettuato);
            }

            return lstRit;
        }

        /// <summary>
        /// Lists the non-deleted events in which SelectedDipendente appears among the participants,
        /// optionally limited by start date. Every condition is composed on the IQueryable, so all
        /// of them run in the database when ConvertiEventi enumerates the query. Both bounds are
        /// inclusive and compare against the full data_inizio value, time part included. Employee
        /// names are left empty in the result.
        /// </summary>
        public static IList<DatiCorsoEffettuato> Ricerca(TELLEZAModel db, dipendenti SelectedDipendente, DateTime? DataInizio, DateTime? DataFine)
        {
            IQueryable<evento_formazione> queryEventi = from x in db.EventiFormazione
                                                        where (from y in x.Dipendenti
                                                               where y.dipendente == SelectedDipendente.id
                                                               select y).Count() > 0
                                                            && x.IsDeleted == false
                                                        select x;

            if (DataInizio != null)
            {
                queryEventi = from x in queryEventi
                              where x.data_inizio >= DataInizio.Value
                              select x;
            }

            if (DataFine != null)
            {
                queryEventi = from x in queryEventi
                              where x.data_inizio <= DataFine.Value
                              select x;
            }

            // Sorting is applied last because ConvertiEventi keeps the input order.
            queryEventi = from x in queryEventi
                          orderby x.data_inizio
                          select x;

            return ConvertiEventi(queryEventi, false, null);
        }

        /// <summary>
        /// Keeps a non-deleted event only if it passes every non-empty filter list, and it passes a
        /// list when it matches any one item in it. For example, employees {A} with courses {C1,
        /// C2} keep an event with A and C2 but drop one with A and only C3. An empty list applies
        /// no filter for its category. Date bounds run in the database, while the list filters run
        /// in memory.
        /// </summary>
        public static IList<DatiCorsoEffettuato> Ricerca(TELLEZAModel db, ObservableCollection<corsi> corsiFiltro,
            ObservableCollection<dipendenti> dipendentiFiltro, ObservableCollection<argomenti_corsi> argomentiFiltro,
            DateTime? dataInizio, DateTime? dataFine)
        {
            IQueryable<evento_formazione> queryEventi = from x in db.EventiFormazione
                                                        where x.IsDeleted == false
                                                        select x;

            if (dataInizio != null)
            {
                queryEventi = from x in queryEventi
                              where x.data_inizio >= dataInizio.Value
                              select x;
            }

            if (dataFine != null)
            {
                queryEventi = from x in queryEventi
                              where x.data_inizio <= dataFine.Value
                              select x;
            }

            // Loading the events here lets the stages below read each event's Dipendenti, Corsi
            // and Argomenti collections in memory.
            List<evento_formazione> lstEventi = queryEventi.ToList();
            // Tracked entities keep the flag of an earlier search on the same context.
            lstEventi.ForEach(x => x.DaEliminare = false);

            // Each stage sets DaEliminare to true for the events it rejects. Later stages look
            // only at events still false, which is what makes every filter list required at once.
            if (dipendentiFiltro.Count > 0)
            {
                foreach (evento_formazione itemEvento in lstEventi)
                {
                    itemEvento.DaEliminare = true;

                    foreach (dipendenti itemDipendente in dipendentiFiltro)
                    {
                        // One matching employee is enough to keep the event. The inner loop does
                        // not stop early, so further matches just set the flag to false again.
                        if (itemEvento.Dipendenti.Where(x => x.dipendente == itemDipendente.id).Count() > 0)
                        {
                            itemEvento.DaEliminare = false;
                        }
                    }
                }
            }

            if (corsiFiltro.Count > 0)
            {
                foreach (evento_formazione itemEvento in lstEventi.Where(x => !x.DaEliminare))
                {
                    itemEvento.DaEliminare = true;

                    foreach (corsi itemCorso in corsiFiltro)
                    {
                        if (itemEvento.Corsi.Where(x => x.corso == itemCorso.id).Count() > 0)
                        {
                            itemEvento.DaEliminare = false;
                        }
                    }
                }
            }

            if (argomentiFiltro.Count > 0)
            {
                foreach (evento_formazione itemEvento in lstEventi.Where(x => !x.DaEliminare))
                {
                    itemEvento.DaEliminare = true;

                    foreach (argomenti_corsi itemArgomenti in argomentiFiltro)
                    {
                        // Topics match on FK_argomento, while the employee and course stages
                        // compare the link row's dipendente and corso fields with the filter
                        // item's id.
                        if (itemEvento.Argomenti.Where(x => x.FK_argomento == itemArgomenti.id).Count() > 0)
                        {
                            itemEvento.DaEliminare = false;
                        }
                    }
                }
            }

            lstEventi = (from x in lstEventi
                         orderby x.data_inizio
                         select x).ToList();

            // Passing dipendentiFiltro makes each row list only the filtered employees, or every
            // employee of the event when the filter is empty.
            return ConvertiEventi((from e in lstEventi
                                   where !e.DaEliminare
                                   select e), true, dipendentiFiltro);
        }

        /// <summary>
        /// Include loads DettaglioDipendente together with the link rows, so callers can read
        /// employee names from the returned list. Rows are sorted by surname, then name.
        /// </summary>
        public static IList<evento_formazione_elenco_dipendenti> GetDipendentiEvento(TELLEZAModel db, int idEventoFormazione)
        {
            return (from x in db.DipendentiEventiFormazione.Include("DettaglioDipendente")
                        where x.evento == idEventoFormazione
                    orderby x.DettaglioDipendente.cognome, x.DettaglioDipendente.nome
                    select x).ToList();
        }

        /// <summary>
        /// Attachments match on id_evento_formazione and are sorted by description. Unlike the
        /// other Get*Evento methods, no related entity is eager-loaded here.
        /// </summary>
        public static IList<evento_formazione_elenco_allegati> GetAllegatiEvento(TELLEZAModel db, int idEventoFormazione)
        {
            return (from x in db.AllegatiEventiFormazione
                    where x.id_evento_formazione == idEventoFormazione
                    orderby x.descrizione
                    select x).ToList();
        }

        /// <summary>
        /// Courses match on the evento_formazione key and come sorted by course name, with
        /// DettaglioCorso loaded alongside.
        /// </summary>
        public static IList<evento_formazione_elenco_corsi> GetCorsiEvento(TELLEZAModel db, int idEventoFormazione)
        {
            return (from x in db.CorsiEventiFormazione.Include("DettaglioCorso")
                    where x.evento_formazione == idEventoFormazione
                    orderby x.DettaglioCorso.nome
                    select x).ToList();
        }

        /// <summary>
        /// Topics link through FK_evento and are sorted by the name of the linked Argomento, which
        /// is loaded with them.
        /// </summary>
        public static IList<evento_formazione_elenco_argomenti> GetArgomentiEvento(TELLEZAModel db, int idEventoFormazione)
        {
            return (from x in db.ArgomentiEventiFormazione.Include("Argomento")
                    where x.FK_evento == idEventoFormazione
                    orderby x.Argomento.nome
                    select x).ToList();
        }

        /// <summary>
        /// Teachers are sorted by surname, then name, the same order used for employees.
        /// </summary>
        public static IList<evento_formazione_elenco_docenti> GetDocentiEvento(TELLEZAModel db, int idEventoFormazione)
        {
            return (from x in db.DocentiEventiFormazione.Include("DettaglioDocente")
                    where x.evento == idEventoFormazione
                    orderby x.DettaglioDocente.cognome, x.DettaglioDocente.nome
                    select x).ToList();
        }
    }
}
