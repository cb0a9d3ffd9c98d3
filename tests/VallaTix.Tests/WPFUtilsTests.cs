using EVNODOR.WPFUtils.ViewModel;
using Xunit;

namespace VallaTix.Tests
{
    public class WPFUtilsTests
    {
        public class Schermata
        {
            public string DisplayName { get; set; }
            public bool IsBusy { get; set; }
            public bool VisualizzaSoloAttivi { get; set; }

            public string[] Nomi()
            {
                return new[]
                {
                    this.NameOf(p => p.DisplayName),
                    this.NameOf(p => p.IsBusy),
                    this.NameOf<Schermata>(p => p.IsBusy),
                    this.NameOf(p => VisualizzaSoloAttivi),
                };
            }
        }

        [Fact]
        public void NameOf_GivesThePropertyNameInEveryFormTheCallersUse()
        {
            Assert.Equal(new[] { "DisplayName", "IsBusy", "IsBusy", "VisualizzaSoloAttivi" }, new Schermata().Nomi());
        }
    }
}
