// Stand-in for Stimulsoft Reports' UI localization: there is no UI to translate, so nothing is read.
namespace Stimulsoft.Base.Localization
{
    public static class StiLocalization
    {
        /// <summary>
        /// Reads nothing, so a missing file is no error.
        /// </summary>
        public static void Load(string path)
        {
        }
    }
}
