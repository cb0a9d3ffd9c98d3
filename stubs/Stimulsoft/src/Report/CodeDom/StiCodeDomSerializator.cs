// Stand-in for Stimulsoft Reports' code generator: only the name cleaning used to write {Table.Column}.
using System.Text;

namespace Stimulsoft.Report.CodeDom
{
    public static class StiCodeDomSerializator
    {
        /// <summary>
        /// Turns a name into an identifier: every character that is not a letter or digit becomes
        /// "_", and a leading digit gets a "_" before it.
        /// </summary>
        public static string ReplaceSymbols(string name)
        {
            StringBuilder result = new StringBuilder(name.Length + 1);
            foreach (char c in name)
                result.Append(char.IsLetterOrDigit(c) ? c : '_');
            if (result.Length > 0 && char.IsDigit(result[0]))
                result.Insert(0, '_');
            return result.ToString();
        }
    }
}
