// Stand-in for Stimulsoft Reports' SQL Server connection; it opens nothing.
namespace Stimulsoft.Report.Dictionary
{
    public class StiSqlDatabase : StiDatabase
    {
        public StiSqlDatabase(string name, string connectionString)
        {
        }
    }
}
