/*
 * Rounds a double to numDecimali decimals by reading its decimal text and rounding the digits from
 * right to left, with carries. The magnitude is rounded half up, and a carry into the integer part
 * moves the value away from zero, so 2.996 to two decimals gives 3. The result is rebuilt as text
 * and parsed back to a double.
 */
using System;
using System.Linq;

namespace EVNODOR.Commons.Helpers
{
public static class ArrotondamentoHelper
    {
        public static double Arrotonda(double valore, int numDecimali)
        {
            bool isNegativo = false;
            if (valore < 0)
            {
                isNegativo = true;
            }
            decimal myVal = Convert.ToDecimal(valore);
            double my_return = 0;
            // Commas are mapped to dots first, so the split works whichever separator the
            // decimal's text uses.
            string[] parteIntera_parteDecimale = myVal.ToString().Replace(',', '.').Split('.');
            int count = parteIntera_parteDecimale.Count();


            // A value with no decimal part, such as 7, has nothing to round.
            if (count < 2)
            {
                return Convert.ToDouble(myVal);
            }
            int parteIntera = Convert.ToInt32(parteIntera_parteDecimale[0]);
            char[] arrDecimali = parteIntera_parteDecimale[1].ToArray();


            // A value with no more decimals than requested needs no rounding, so 1.25 to three
            // decimals stays 1.25.
            if (arrDecimali.Count() <= numDecimali)
            {
                return Convert.ToDouble(myVal);
            }
            string parteDecArrotondata = string.Empty;
            // Holds the digit just written, which becomes the rounding digit on the next step to
            // the left.
            int? decimaleCorrente = null;

            bool addo_1 = false;
            int? nD = null;
            int dC;
            // Each pass writes the digit at i - 1, so the loop rebuilds every decimal but the
            // last, and only the first numDecimali are kept later.
            for (int i = arrDecimali.Count() - 1; i > 0; i--)
            {
                // Digits past numDecimali are copied as they are; only the digit at numDecimali
                // rounds its left neighbour, so a value is rounded once (1.2349 gives 1.23).
                if (i >= numDecimali)
                {
                    if (decimaleCorrente != null)
                    {
                        dC = decimaleCorrente.Value;
                    }
                    else
                    {
                        dC = Convert.ToInt32(arrDecimali[i].ToString());
                    }
                    nD = Convert.ToInt32(arrDecimali[i - 1].ToString());

                    // A carry from the right turns a 9 into 0 and keeps carrying, as in 2.996,
                    // where both 9s become 0.
                    if (addo_1)
                    {
                        if (nD < 9)
                        {
                            nD++;
                            addo_1 = false;
                        }
                        else
                        {
                            nD = 0;
                            addo_1 = true;
                        }
                    }

                    if (i == numDecimali && dC >= 5)
                    {
                        if (nD < 9)
                        {
                            nD++;
                        }
                        else
                        {
                            addo_1 = true;
                            nD = 0;
                        }
                    }

                    decimaleCorrente = nD;
                    parteDecArrotondata = (nD.ToString() + parteDecArrotondata);
                }
                else if (addo_1)
                {
                    // Left of the rounding position, only a pending carry changes digits: a 9
                    // becomes 0 and the carry stays on for the next digit or the integer part.
                    int lastDec = Convert.ToInt32(arrDecimali[i - 1].ToString());
                    if (lastDec < 9)
                    {
                        lastDec++;
                        addo_1 = false;
                    }
                    else
                    {
                        lastDec = 0;
                    }
                    parteDecArrotondata = (lastDec.ToString() + parteDecArrotondata);

                }
                else
                {
                    parteDecArrotondata = (arrDecimali[i - 1].ToString() + parteDecArrotondata);
                }
            }

            // With no decimals kept, the first decimal rounds the integer part itself.
            if (numDecimali == 0 && arrDecimali[0] >= '5')
            {
                addo_1 = true;
            }

            // A carry out of the first decimal goes into the integer part, away from zero.
            if (addo_1)
            {
                parteIntera += isNegativo ? -1 : 1;
            }

            // The string uses a comma as separator, and Substring drops the rebuilt digits past
            // numDecimali.
            my_return = Convert.ToDouble(parteIntera.ToString() + "," + parteDecArrotondata.Substring(0, numDecimali));
            // For values between -1 and 0, the integer text "-0" parses to 0 and the sign is lost,
            // so -0.25 to one decimal comes out as 0.3 and is negated back to -0.3.
            if (isNegativo && my_return > 0)
            {
                my_return = my_return * -1;
            }

            return my_return;
        
        }
    }
}
