// Stand-in for LargeNumbers (LargeNumbers.LargeNumber): a double written as a short number and a long English scale word, e.g. "1.23 Million".
using System;
using System.Globalization;

namespace LargeNumbers
{
    public struct LargeNumber
    {
        static readonly string[] Scales =
        { "", "Thousand", "Million", "Billion", "Trillion", "Quadrillion", "Quintillion", "Sextillion", "Septillion", "Octillion", "Nonillion" };

        private readonly double value;

        public LargeNumber(double value) { this.value = value; }

        /// <summary>Up to two decimals and the scale word, e.g. 1234567 gives "1.23 Million"; below a thousand just the number.</summary>
        public override string ToString()
        {
            double abs = Math.Abs(value);
            int scale = 0;
            while (scale < Scales.Length - 1 && abs >= Math.Pow(1000, scale + 1)) scale++;
            double mantissa = Math.Round(value / Math.Pow(1000, scale), 2);
            // Rounding can reach 1000, e.g. 999.999 Million: that is 1 Billion.
            if (Math.Abs(mantissa) >= 1000 && scale < Scales.Length - 1) { scale++; mantissa = Math.Round(value / Math.Pow(1000, scale), 2); }
            string number = mantissa.ToString("0.##", CultureInfo.InvariantCulture);
            return scale == 0 ? number : number + " " + Scales[scale];
        }
    }
}
