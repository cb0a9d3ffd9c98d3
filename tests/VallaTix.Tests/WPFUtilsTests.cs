/*
 * Checks two helpers from the WPF utility library: that NameOf turns a property-selecting lambda
 * into the property's name, and that RelayCommand passes its parameter to its action and answers
 * CanExecute from its predicate.
 */
using EVNODOR.WPFUtils.Common;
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
                // The last form reads the property through the closure instead of through p, and
                // the test still expects the same name.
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
    
        [Fact]
        public void RelayCommand_HandsTheParameterOnAndAsksItsPredicate()
        {
            object ricevuto = null;
            var sempre = new RelayCommand(param => ricevuto = param);
            var mai = new RelayCommand(param => { }, param => false);

            sempre.Execute("AN.Rischi");

            Assert.Equal("AN.Rischi", ricevuto);
            // With no predicate given, the command is expected to report that it can run.
            Assert.True(sempre.CanExecute(null));
            Assert.False(mai.CanExecute(null));
        }
    }
}
