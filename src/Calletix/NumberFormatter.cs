/*
 * Turns doubles into display strings within a fixed digit budget. Below a threshold, the number of
 * decimal places shrinks as the whole part grows. Up to 1e6 the value becomes a grouped integer,
 * and above that LargeNumber produces the text. After that, the long English suffix names in the
 * text are swapped for coloured short forms or for Chinese ones, and any decimal part is wrapped
 * in a 70% size tag. GetExplanation maps a short suffix found in a string back to a one-line
 * tooltip text.
 */
using LargeNumbers;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Calletix
{
    /// <summary>
    /// 数字格式化工具
    /// </summary>
    public static class NumberFormatter
    {
        /// <summary>
        /// Parallel by index with Explanations: when ShortSuffixes[i] is found, GetExplanation
        /// returns Explanations[i]. Both arrays must keep the same order and length.
        /// </summary>
        private static readonly string[] ShortSuffixes = new string[]
        { "K", "M", "B", "T", "Qa", "Qi", "Sx", "Sp", "Oc", "No" };

        private static readonly string[] Explanations = new string[]
        {
            "1K = 1000",
            "1M = 1E6",
            "1B = 1E9",
            "1T = 1E12",
            "1Qa = 1E15",
            "1Qi = 1E18",
            "1Sx = 1E21",
            "1Sp = 1E24",
            "1Oc = 1E27",
            "1No = 1E30"
        };

        /// <summary>
        /// Parallel by index with EnglishSuffixes: TranslateSuffixesToColor replaces
        /// EnglishSuffixes[i] with entry i here.
        /// </summary>
        private static readonly string[] ColorShortSuffixes = new string[]
        {
            "<color=#8f6f4f>K</color>",   // 棕色
            "<color=#8f6f4f>M</color>",   // 棕色
            "<color=#64472b>B</color>",   // 深棕色
            "<color=#467b27>T</color>",   // 绿色
            "<color=#484dec>Qa</color>",  // 蓝色
            "<color=#6f39fa>Qi</color>",  // 紫蓝色
            "<color=#cb23ca>Sx</color>",  // 紫色
            "<color=#e15800>Sp</color>",  // 橙色
            "<color=#c00d0f>Oc</color>",  // 红色
            "<color=#a00029>No</color>"   // 深红色
        };

        // 长后缀
        private static readonly string[] EnglishSuffixes = new string[]
        { "Thousand", "Million", "Billion", "Trillion", "Quadrillion", "Quintillion", "Sextillion", "Septillion", "Octillion", "Nonillion" };

        // 中文字符后缀
        private static readonly string[] ChineseSuffixes = new string[]
        { "千", "百万", "十亿", "兆", "千兆", "百京", "十垓", "秭", "千秭", "百穰" };

        /// <summary>
        /// Below 10 the value gets up to two decimals and below 100 one decimal. For example, 3.456
        /// gives "3.46" and 42.27 gives "42.3", but 99.96 rounds up to "100". With hideZeros false
        /// the trailing zeros are kept, as in "3.40". The decimal separator comes from the current
        /// culture.
        /// </summary>
        public static string NumberFormatThreeDigits(double number, bool hideZeros = true, bool isChinese = false, bool scaleDecimal = true)
        {
            string formatted;
            if (number < 100)
            {
                // 小于 10
                if (number < 10)
                {
                    formatted = number.ToString(hideZeros ? "0.##" : "0.00");
                }
                else
                {
                    formatted = number.ToString(hideZeros ? "0.#" : "0.0");
                }
            }
            else if (number < 1e+6)
            {
                // N0 rounds to a whole number with the current culture's group separator, so
                // 123456.7 gives "123,457" under a culture that groups with commas.
                formatted = string.Format("{0:N0}", number);
            }
            else
            {
                LargeNumber largeNumber = new(number);
                formatted = largeNumber.ToString();
            }

            // This path only colours the suffixes. The Chinese translation is applied in the four-
            // and five-digit variants.
            formatted = TranslateSuffixesToColor(formatted);
            formatted = scaleDecimal ? ModifyTextSizeForDecimalPart(formatted) : formatted;
            return formatted;
        }

        /// <summary>
        /// Same scheme as the three-digit version with one more decimal at each step: three
        /// decimals below 10, two below 100, and one below 1000. So 512.34 gives "512.3" and 7.1234
        /// gives "7.123".
        /// </summary>
        public static string NumberFormatFourDigits(double number, bool hideZeros = true, bool isChinese = false, bool scaleDecimal = true)
        {
            string formatted;
            if (number < 1000)
            {
                if (number < 10)
                {
                    formatted = number.ToString(hideZeros ? "0.###" : "0.000");
                }
                else if (number < 100)
                {
                    formatted = number.ToString(hideZeros ? "0.##" : "0.00");
                }
                else
                {
                    formatted = number.ToString(hideZeros ? "0.#" : "0.0");
                }
            }
            else if (number < 1e+6)
            {
                formatted = string.Format("{0:N0}", number);
            }
            else
            {
                LargeNumber largeNumber = new(number);
                formatted = largeNumber.ToString();
            }

            // The Chinese suffixes are used only when the I2 Localization language is exactly
            // "Chinese". This path adds no colour tags.
            formatted = I2.Loc.LocalizationManager.CurrentLanguage == "Chinese" ? TranslateSuffixesToChinese(formatted) : formatted;
            formatted = scaleDecimal ? ModifyTextSizeForDecimalPart(formatted) : formatted;
            return formatted;
        }

        /// <summary>
        /// Four decimals below 10, three below 100, two below 1000 and one below 10000. So 1234.56
        /// gives "1234.6" with no grouping, because N0 only starts at 10000.
        /// </summary>
        public static string NumberFormatFiveDigits(double number, bool hideZeros = true, bool isChinese = false, bool scaleDecimal = true)
        {
            string formatted;
            if (number < 10000)
            {
                if (number < 100)
                {
                    if (number < 10)
                    {
                        formatted = number.ToString(hideZeros ? "0.####" : "0.0000");
                    }
                    else
                    {
                        formatted = number.ToString(hideZeros ? "0.###" : "0.000");
                    }
                }
                else if (number < 1000)
                {
                    formatted = number.ToString(hideZeros ? "0.##" : "0.00");
                }
                else
                {
                    formatted = number.ToString(hideZeros ? "0.#" : "0.0");
                }
            }
            else if (number < 1e+6)
            {
                formatted = string.Format("{0:N0}", number);
            }
            else
            {
                LargeNumber largeNumber = new(number);
                formatted = largeNumber.ToString();
            }

            formatted = I2.Loc.LocalizationManager.CurrentLanguage == "Chinese" ? TranslateSuffixesToChinese(formatted) : formatted;
            formatted = scaleDecimal ? ModifyTextSizeForDecimalPart(formatted) : formatted;
            return formatted;
        }

        /// <summary>
        /// Below 1000 the value always gets up to three decimals. Between 1000 and 100000 the fewer
        /// decimals allowed get a comma inserted by hand; from 1e5 on, N0 grouping and then
        /// LargeNumber take over. After that, the suffixes and every comma are coloured.
        /// </summary>
        public static string NumberFormatSixDigitsSpecial(double number, bool hideZeros = true, bool isChinese = false, bool scaleDecimal = true)
        {
            string formatted;
            if (number < 10)
            {
                formatted = number.ToString(hideZeros ? "0.###" : "0.000");
            }
            else if (number < 100)
            {
                formatted = number.ToString(hideZeros ? "0.###" : "0.000");
            }
            else if (number < 1000)
            {
                formatted = number.ToString(hideZeros ? "0.###" : "0.000");
            }
            else if (number < 10000)
            {
                formatted = number.ToString(hideZeros ? "0.##" : "0.00");
                // Inserts before the last three whole digits, which holds only for non-negative
                // numbers, e.g. 1234.5 gives "1,234.5" and 9999.999 rounds to "10,000".
                formatted = formatted.Insert(formatted.Split('.')[0].Length - 3, ",");
            }
            else if (number < 100000)
            {
                formatted = number.ToString(hideZeros ? "0.#" : "0.0");
                // Two leading digits in this range, e.g. 12345.6 gives "12,345.6", unless rounding
                // gives a third, as 99999.96 gives "100,000".
                formatted = formatted.Insert(formatted.Split('.')[0].Length - 3, ",");
            }
            else if (number < 1e+6)
            {
                formatted = string.Format("{0:N0}", number);
            }
            else
            {
                LargeNumber largeNumber = new LargeNumber(number);
                formatted = largeNumber.ToString();
            }

            formatted = TranslateSuffixesToColor(formatted);
            // This wraps each comma, whether it comes from the inserts above or from N0, in a gold
            // colour tag. It runs before the size step, and the tag adds no dot, so the decimal
            // match that follows is unaffected.
            formatted = Regex.Replace(formatted, ",", "<color=#FFCE37>,</color>");

            formatted = scaleDecimal ? ModifyTextSizeForDecimalPart(formatted) : formatted;

            return formatted;
        }

        /// <summary>
        /// Each long English name found is replaced with the Chinese entry at the same index. No
        /// long name contains another, so the loop order does not change the result.
        /// </summary>
        private static string TranslateSuffixesToChinese(string input)
        {
            if (string.IsNullOrEmpty(input))
                return input;

            for (int i = 0; i < EnglishSuffixes.Length; i++)
            {
                if (input.Contains(EnglishSuffixes[i]))
                {
                    input = input.Replace(EnglishSuffixes[i], ChineseSuffixes[i]);
                }
            }

            return input;
        }

        /// <summary>
        /// A text that contains "Million", for example, gets the brown colour-tagged M in its
        /// place. Matching is an exact, case-sensitive substring test.
        /// </summary>
        private static string TranslateSuffixesToColor(string input)
        {
            if (string.IsNullOrEmpty(input))
                return input;

            for (int i = 0; i < EnglishSuffixes.Length; i++)
            {
                if (input.Contains(EnglishSuffixes[i]))
                {
                    input = input.Replace(EnglishSuffixes[i], ColorShortSuffixes[i]);
                }
            }

            return input;
        }

        /// <summary>
        /// Each run of a dot followed by digits is shrunk. For example, "12.34" becomes
        /// "12&lt;size=70%&gt;.34&lt;/size&gt;", while text with no dot-digit run is returned
        /// unchanged.
        /// </summary>
        private static string ModifyTextSizeForDecimalPart(string input)
        {
            if (string.IsNullOrEmpty(input))
                return input;

            string decimalPattern = @"(\.\d+)";

            if (Regex.IsMatch(input, decimalPattern))
            {
                return Regex.Replace(input, decimalPattern, m => $"<size=70%>{m.Value}</size>");
            }

            return input;
        }

        /// <summary>
        /// The value is scaled by 100 and rounded to a whole percent. For example, 0.153 gives
        /// "+15%" and -0.2 gives "-20%". Zero prints as "0%" with no plus sign. In rich text, zero
        /// is still green, because the colour test uses &gt;= 0 while the sign test uses &lt;= 0.
        /// </summary>
        public static string FloatToSignedPercentage(float decimalNumber, bool useRichText = false)
        {
            int percentage = Mathf.RoundToInt(decimalNumber * 100);

            if (useRichText)
            {
                var color = percentage >= 0 ? "green" : "red";

                if (percentage <= 0)
                {
                    return $"<color={color}>{percentage}%</color>";
                }
                else
                {
                    return $"<color={color}>+{percentage}%</color>";
                }
            }

            if (percentage <= 0)
            {
                return $"{percentage}%";
            }
            else
            {
                return $"+{percentage}%";
            }
        }

        /// <summary>
        /// The suffixes are checked in order K, M, B and so on up to No, and the first one found
        /// anywhere in the string wins. For example, "12.5M" gives "1M = 1E6", and "950" gives the
        /// empty string. A null input throws on Contains.
        /// </summary>
        public static string GetExplanation(string input)
        {
            for (int i = 0; i < ShortSuffixes.Length; i++)
            {
                if (input.Contains(ShortSuffixes[i]))
                {
                    return Explanations[i];
                }
            }

            return "";
        }
    }
}
