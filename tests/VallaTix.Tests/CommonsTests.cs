/*
 * Unit tests for shared helpers: rounding to a number of decimals, linear and Lagrange
 * interpolation, and copying properties from one object to another. The rounding test changes the
 * current thread's culture and restores it in finally, so later tests on the same thread see the
 * culture they had before.
 */
using System;
using System.Globalization;
using System.Threading;
using EVNODOR.Commons.ExtensionMethods;
using EVNODOR.Commons.Helpers;
using Xunit;

namespace VallaTix.Tests
{
    public class CommonsTests
    {
        [Fact]
        public void Arrotonda_RoundsHalfUpUnderTheItalianCulture()
        {
            // Arrotonda writes its result with a comma: App.OnStartup sets it-IT before any use.
            var previous = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            try
            {
                // A true half rounds up: 1.25 to one place gives 1.3, and the negative cases below
                // round away from zero in the same way (-1.25 gives -1.3, -0.25 gives -0.3).
                Assert.Equal(1.3, ArrotondamentoHelper.Arrotonda(1.25, 1));
                Assert.Equal(1.2, ArrotondamentoHelper.Arrotonda(1.24, 1));
                Assert.Equal(1.23, ArrotondamentoHelper.Arrotonda(1.234, 2));
                // Only the first dropped digit decides: 1.2349 gives 1.23, not 1.24, so there is
                // no rounding in steps through 1.235.
                Assert.Equal(1.23, ArrotondamentoHelper.Arrotonda(1.2349, 2));
                Assert.Equal(2.0, ArrotondamentoHelper.Arrotonda(1.7, 0));
                // The carry runs through every digit: 1.97 to one place becomes 2.0.
                Assert.Equal(2.0, ArrotondamentoHelper.Arrotonda(1.97, 1));
                Assert.Equal(-1.3, ArrotondamentoHelper.Arrotonda(-1.25, 1));
                Assert.Equal(-2.0, ArrotondamentoHelper.Arrotonda(-1.97, 1));
                Assert.Equal(-0.3, ArrotondamentoHelper.Arrotonda(-0.25, 1));
                // A value with fewer decimals than asked for comes back unchanged.
                Assert.Equal(1.5, ArrotondamentoHelper.Arrotonda(1.5, 2));
                Assert.Equal(3.0, ArrotondamentoHelper.Arrotonda(3, 2));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }

        [Fact]
        public void Linear_InterpolatesAndAveragesASinglePoint()
        {
            // x = 1.5 lies halfway between 1 and 2, so the result lies halfway between 10 and 20.
            Assert.Equal(15.0, Interpolation.linear(1.5, 1, 2, 10, 20));
            // With both x values equal (3 and 3), the result is the average of the two y values,
            // (2 + 4) / 2 = 3, and no division by zero occurs.
            Assert.Equal(3.0, Interpolation.linear(5, 3, 3, 2, 4));
        }

        [Fact]
        public void Lagrange_ReturnsNodesFitsThePolynomialAndRejectsUnequalArrays()
        {
            var xd = new double[] { 0, 1, 2 };
            var yd = new double[] { 0, 1, 4 };
            // At a node the result is that node's y value: x = 2 gives 4.
            Assert.Equal(4.0, Interpolation.lagrange(2, xd, yd));
            // The three points lie on y = x², so extrapolating to x = 3 gives 9, compared to 10
            // decimal places.
            Assert.Equal(9.0, Interpolation.lagrange(3, xd, yd), 10);
            // x and y arrays of different lengths are rejected with an ArgumentException.
            Assert.Throws<ArgumentException>(() => Interpolation.lagrange(1, xd, new double[] { 0, 1 }));
        }

        /// <summary>
        /// Two plain properties and one virtual property, so the test can tell which kinds CopyFrom
        /// copies.
        /// </summary>
        public class Sorgente
        {
            public string Nome { get; set; }
            public int Numero { get; set; }
            public virtual string Navigazione { get; set; }
        }

        [Fact]
        public void CopyFrom_CopiesPlainPropertiesAndSkipsVirtualOnes()
        {
            var source = new Sorgente { Nome = "A", Numero = 7, Navigazione = "nav" };
            var target = new Sorgente { Navigazione = "mia" };

            // CopyFrom writes into target and returns that same object.
            var result = target.CopyFrom(source);

            Assert.Same(target, result);
            Assert.Equal("A", target.Nome);
            Assert.Equal(7, target.Numero);
            // The virtual property keeps the target's own value rather than the source's.
            Assert.Equal("mia", target.Navigazione);
        }
    }
}
