/*
 * Contract with one callback, DocumentoRischioChanged, which receives no arguments.
 */
namespace VallaTix.DAL.Interfaces
{
    public interface INeedDocumentoRischioChangedNotifications
    {
        void DocumentoRischioChanged();
    }
}
