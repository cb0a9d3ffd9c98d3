// Stand-in for Telerik UI for WPF's Windows8 theme palette: it keeps the colours and applies them to nothing.
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class Windows8Palette
    {
        /// <summary>
        /// The palette App.OnStartup fills in before any window is created.
        /// </summary>
        public static Windows8Palette Palette { get; } = new Windows8Palette();

        private Windows8Palette()
        {
        }

        public Color MainColor { get; set; }
        public Color AccentColor { get; set; }
        public Color BasicColor { get; set; }
        public Color StrongColor { get; set; }
        public Color MarkerColor { get; set; }
        public Color ValidationColor { get; set; }
    }
}
