/*
 * Computes the Fresnel cosine and sine integrals C(s) and S(s) for a real argument in one static
 * method with no mutable state. The magnitude of s selects the method: a truncated power series
 * below 1.8, a rational approximation of two auxiliary terms up to 10, and an asymptotic series
 * above 10. The odd symmetry of both integrals then restores the sign of s.
 */
using System;

namespace torneTec.ModelDesk.RoadGenerator.Data
{
    public class Fresnel
    {
        /// <summary>
        /// Upper bound on asymptotic-series iterations; the loop compares an int counter with it,
        /// so at most three terms are added to each sum.
        /// </summary>
        private static readonly double FRESNEL_INT_MAX_ITER = 3d;
        private static readonly double FRESNEL_INT_EPS = 1E-10d;
        private static readonly double[] FRESNEL_INT_FN = new double[] { 0.49999988085884733d, 1.3511177791210716d, 1.317540783616866d, 1.1861149300293854d, 0.7709627298888346d, 0.4173874338787964d, 0.19044202705272903d, 0.06655998896627698d, 0.022789258616785716d, 0.004011668935850795d, 0.0012192036851249883d };
        private static readonly double[] FRESNEL_INT_FD = new double[] { 1d, 2.702230577240026d, 4.205926815143849d, 4.522188284010771d, 3.724035228163036d, 2.458928625467815d, 1.3125491629443704d, 0.5997685720120933d, 0.2090768075037885d, 0.07159621634657902d, 0.012602969513793714d, 0.003830242351293125d };
        private static readonly double[] FRESNEL_INT_GN = new double[] { 0.5000001439270635d, 0.03234643492534913d, 0.17619325157863255d, 0.03860627317070649d, 0.023693692309257726d, 0.007092018516845034d, 0.0012492123212412087d, 0.0004402304089477847d, -8.802668274761725E-06d, -1.4033554916580019E-08d, 2.3509221782155474E-10d };
        private static readonly double[] FRESNEL_INT_GD = new double[] { 1d, 2.06469874970196d, 2.910931176694803d, 2.6561936751333035d, 2.019556398317727d, 1.1167891129189365d, 0.5726787475597317d, 0.1940848116959307d, 0.07634808341431248d, 0.011573247407207866d, 0.004409927369306731d, -9.070958410429994E-05d };
        public static void FresnelIntegral(double s, out double FresnelC, out double FresnelS)
        {
            double u = Math.Abs(s);
            // Power series in t = π/2·u², written in nested Horner form so that each term costs
            // one multiplication by t²; u equal to 1.8 already takes the next branch.
            if (u < 1.8d)
            {
                double t = Math.PI / 2d * u * u;
                double t2 = t * t;
                FresnelS = u * t * (1d / 3d + (-1d / 42d + (1d / 1320d + (-1d / 75600d + (1d / 6894720d + (-1d / 918086400d + (1d / 168129561600d + (-1d / 40537905408000d + (1d / 12449059983360000d + (-1d / 4744158915944448000d + (1d / 2196910513383505920000d + (-1d / 1215044786727593902080000d + (1d / 791071712209880285184000000d + (-1d / 598887819773009368842240000000d + 1d / 521663957630642415318073344000000d * t2) * t2) * t2) * t2) * t2) * t2) * t2) * t2) * t2) * t2) * t2) * t2) * t2) * t2);
                FresnelC = u * (1d + (-1d / 10d + (1d / 216d + (-1d / 9360d + (1d / 685440d + (-1d / 76204800d + (1d / 11975040000d + (-1d / 2528170444800d + (1d / 690452066304000d + (-1d / 236887827111936000d + (1d / 99748982335242240000d + (-1d / 50580032749992345600000d + (1d / 30401971684928732528640000d + (-1d / 21374447439710098685952000000d + 1d / 17378635642867690048585728000000d * t2) * t2) * t2) * t2) * t2) * t2) * t2) * t2) * t2) * t2) * t2) * t2) * t2) * t2);
            }
            else
            {
                if (u <= 10d)
                {
                    double FnTemp = 0d;
                    // The denominator tables hold one more coefficient than the numerator tables,
                    // so their Horner sums start from index 11 while the numerator sums start from
                    // zero; the loop then folds in indices 10 down to 0.
                    double FdTemp = FRESNEL_INT_FD[11];
                    double GnTemp = 0d;
                    double GdTemp = FRESNEL_INT_GD[11];
                    for (int n = 10; n >= 0; n--)
                    {
                        FnTemp = FRESNEL_INT_FN[n] + u * FnTemp;
                        FdTemp = FRESNEL_INT_FD[n] + u * FdTemp;
                        GnTemp = FRESNEL_INT_GN[n] + u * GnTemp;
                        GdTemp = FRESNEL_INT_GD[n] + u * GdTemp;
                    }
                    double f = FnTemp / FdTemp;
                    double g = GnTemp / GdTemp;
                    double x1 = Math.PI / 2d * u * u;
                    double sx = Math.Sin(x1);
                    double cx = Math.Cos(x1);
                    // This branch and the asymptotic one combine f and g with the sine and cosine
                    // of π/2·u² in the same way, so only the computation of f and g differs
                    // between them.
                    FresnelC = 0.5d + f * sx - g * cx;
                    FresnelS = 0.5d - f * cx - g * sx;
                }
                else
                {
                    // r becomes -1/(πu²)², the factor by which successive asymptotic terms scale;
                    // e.g. in the first pass a1 becomes 3, giving the odd term 3·1·r and the even
                    // term 3·5·r, and in the second a1 is 7, giving 105·r² and 945·r².
                    double r = Math.PI * u * u;
                    r = -1d / (r * r);
                    double a1 = -1d;
                    double factor_odd = 1d;
                    double sign_odd = 1d;
                    double previous_odd_val = 1d, current_odd_val = 10d;

                    double a2 = 1d;
                    double factor_even = 1d;
                    double sign_even = 1d;
                    double previous_even_val = 1d, current_even_val = 10d;
                    int count = 0;

                    // Stops after the iteration limit, or as soon as either relative term size has
                    // dropped to the tolerance.
                    while (count < FRESNEL_INT_MAX_ITER && (current_odd_val > FRESNEL_INT_EPS && current_even_val > FRESNEL_INT_EPS))
                    {
                        a1 += 4d;
                        factor_odd *= a1 * (a1 - 2d) * r;
                        sign_odd += factor_odd;

                        double sign_odd_temp = Math.Abs(factor_odd);

                        current_odd_val = Math.Abs(factor_odd / sign_odd);

                        // A term larger in magnitude than the previous one forces the relative
                        // size to the tolerance, which ends the loop after this pass; the growing
                        // term has already been added to the sum.
                        if (previous_odd_val < sign_odd_temp)
                        {
                            current_odd_val = FRESNEL_INT_EPS;
                        }

                        previous_odd_val = sign_odd_temp;

                        a2 *= a1 * (a1 + 2d) * r;
                        sign_even += a2;

                        double sign_even_temp = Math.Abs(a2);

                        current_even_val = Math.Abs(a2 / sign_even);

                        if (previous_even_val < sign_even_temp)
                        {
                            current_even_val = FRESNEL_INT_EPS;
                        }

                        previous_even_val = sign_even_temp;

                        count += 1;
                    }
                    double f = sign_odd / (Math.PI * u);
                    double g = sign_even / (Math.PI * u * Math.PI * u * u);
                    double x1 = Math.PI / 2d * u * u;
                    double sx = Math.Sin(x1);
                    double cx = Math.Cos(x1);
                    FresnelC = 0.5d + f * sx - g * cx;
                    FresnelS = 0.5d - f * cx - g * sx;
                }
            }
            // Negation relies on C and S being odd functions; e.g. s = -2 is evaluated at u = 2 by
            // the rational branch, and both results are then negated.
            if (s < 0)
            {
                FresnelC = -1d * FresnelC;
                FresnelS = -1d * FresnelS;
            }
        }
    }
}
