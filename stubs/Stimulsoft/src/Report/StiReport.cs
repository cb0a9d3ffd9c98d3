// Stand-in for Stimulsoft Reports' StiReport: it keeps the template path, data, variables and pages it is
// given and renders nothing.
using System.Collections.Generic;
using System.Data;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Export;

namespace Stimulsoft.Report
{
    public class StiReport
    {
        private readonly IDictionary<string, object> data = new Dictionary<string, object>();
        private readonly IDictionary<string, object> businessObjects = new Dictionary<string, object>();
        private readonly IDictionary<string, object> variables = new Dictionary<string, object>();
        private string reportFile;

        public StiReport()
        {
            Pages.Add(new StiPage());
        }

        public StiDictionary Dictionary { get; } = new StiDictionary();

        public List<StiPage> Pages { get; } = new List<StiPage>();

        /// <summary>
        /// Sets a report variable.
        /// </summary>
        public object this[string name]
        {
            set { variables[name] = value; }
        }

        /// <summary>
        /// Takes the template path without reading the file, which need not exist, and replaces
        /// the pages with one empty page, as a fresh template would have.
        /// </summary>
        public void Load(string path)
        {
            reportFile = path;
            Pages.Clear();
            Pages.Add(new StiPage());
        }

        public void Compile()
        {
        }

        public void RegData(string name, object value)
        {
            data[name] = value;
        }

        /// <summary>
        /// Registers the table under its TableName.
        /// </summary>
        public void RegData(DataTable table)
        {
            data[table.TableName] = table;
        }

        public void RegBusinessObject(string name, object value)
        {
            businessObjects[name] = value;
        }

        public void Render()
        {
        }

        /// <summary>
        /// Opens no viewer.
        /// </summary>
        public void ShowWithWpf()
        {
        }

        /// <summary>
        /// Writes no file.
        /// </summary>
        public void ExportDocument(StiExportFormat format, string file, StiPdfExportSettings settings)
        {
        }
    }
}
