/*
 * Two static helpers: adding two points, and writing a length in decimal feet as feet, inches and
 * a reduced fraction of an inch.
 */
namespace Math3
{
    public class classMath3
    {
        public static System.Drawing.Point AddTwoPoints(System.Drawing.Point pt1, System.Drawing.Point pt2)
        {
            return new System.Drawing.Point(pt1.X + pt2.X, pt1.Y + pt2.Y);
        }

        /// <summary>
        /// feet and inches with a reduced fraction of an inch, to the nearest sixteenth: 1.3125 gives 1' 3 3/4"
        /// </summary>
        public static string FeetDecimalToFraction(float feet)
        {
            // 1.3125 feet is 252 sixteenths of an inch: 1 foot, 15 inches of which 3 are left
            // over, and 12/16; 0.9999 rounds up to 192 and gives 1' 0".
            int intSixteenths = (int)System.Math.Round(System.Math.Abs(feet) * 12.0 * 16.0);
            int intFeet = intSixteenths / (12 * 16);
            int intInches = (intSixteenths / 16) % 12;
            int intNumerator = intSixteenths % 16;
            int intDenominator = 16;
            // Halves both parts while the numerator is even, 12/16 to 6/8 to 3/4.
            while (intNumerator > 0 && intNumerator % 2 == 0)
            {
                intNumerator /= 2;
                intDenominator /= 2;
            }
            string strFraction = intNumerator > 0 ? " " + intNumerator + "/" + intDenominator : "";
            return (feet < 0 ? "-" : "") + intFeet + "' " + intInches + strFraction + "\"";
        }
    }
}
