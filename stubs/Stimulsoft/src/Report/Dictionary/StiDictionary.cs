// Stand-in for Stimulsoft Reports' report dictionary: it keeps the databases it is given.
using System.Collections.Generic;

namespace Stimulsoft.Report.Dictionary
{
    public class StiDictionary
    {
        public List<StiDatabase> Databases { get; } = new List<StiDatabase>();

        public void Synchronize()
        {
        }
    }
}
