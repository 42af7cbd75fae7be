/*
 * Checks the text NumberFormatter builds for numbers and percentages, and the placeholder filling
 * in LocHelper.GetTranslation. The number cases cover digit counts, rich-text size tags on
 * decimals, thousands separators, and unit suffixes that follow the current I2 language. The
 * constructor fixes the culture so that separators do not depend on the machine running the tests.
 */
using System.Globalization;
using I2.Loc;
using Xunit;
using static Calletix.NumberFormatter;

namespace Calletix.Tests
{
    public class FormattingTests : SceneTest
    {
        /// <summary>
        /// The invariant culture gives "," as the group separator and "." as the decimal point, so
        /// the expected strings such as "12,346" hold on any machine's locale.
        /// </summary>
        public FormattingTests() => CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        [Fact]
        public void LargeNumbersTakeChineseUnitsWhenTheLanguageIsChinese()
        {
            // Loads a language source with English and Chinese and no terms; English comes first
            // and is the language in use until it is switched below.
            Languages("{'Languages':['English','Chinese'],'Terms':{}}");
            // 1234567 is scaled to millions and kept to four digits, 1.23; the digits after the
            // point sit inside a 70% size tag.
            Assert.Equal("1<size=70%>.23</size> Million", NumberFormatFourDigits(1234567));
            LocalizationManager.CurrentLanguage = "Chinese";
            Assert.Equal("1<size=70%>.23</size> 百万", NumberFormatFourDigits(1234567));
            // With five digits allowed, 2.5e12 still drops its trailing zero and takes the Chinese
            // unit for its own magnitude.
            Assert.Equal("2<size=70%>.5</size> 兆", NumberFormatFiveDigits(2.5e12));
        }

        [Fact]
        public void NumbersKeepTheirDigitsBySizeAndMillionsGetAShortColouredSuffix()
        {
            // Three digits on 1234567 give 1.23, and the million unit here is a coloured single
            // letter rather than the word.
            Assert.Equal("1<size=70%>.23</size> <color=#8f6f4f>M</color>", NumberFormatThreeDigits(1234567));
            Assert.Equal("2<size=70%>.5</size>", NumberFormatThreeDigits(2.5));
            // hideZeros: false keeps the trailing zero of 2.50, and scaleDecimal: false leaves out
            // the size tag.
            Assert.Equal("2.50", NumberFormatThreeDigits(2.5, hideZeros: false, scaleDecimal: false));
            // 42.34 keeps three significant digits, so only one decimal remains.
            Assert.Equal("42.3", NumberFormatThreeDigits(42.34, scaleDecimal: false));
            // 12345.6 already has more whole digits than three, so it rounds to 12346 and takes a
            // group separator.
            Assert.Equal("12,346", NumberFormatThreeDigits(12345.6));
            Assert.Equal("5.123", NumberFormatFourDigits(5.1234, scaleDecimal: false));
            // Five digits fit 1234.5 whole, and at this size no separator is inserted.
            Assert.Equal("1234.5", NumberFormatFiveDigits(1234.5, scaleDecimal: false));
        }

        [Fact]
        public void SixDigitsSpecialColoursItsThousandsSeparators()
        {
            string comma = "<color=#FFCE37>,</color>";
            Assert.Equal("999.5", NumberFormatSixDigitsSpecial(999.5, scaleDecimal: false));
            Assert.Equal("1" + comma + "234.5", NumberFormatSixDigitsSpecial(1234.5, scaleDecimal: false));
            Assert.Equal("12" + comma + "345.6", NumberFormatSixDigitsSpecial(12345.6, scaleDecimal: false));
            Assert.Equal("123" + comma + "457", NumberFormatSixDigitsSpecial(123456.7));
            Assert.Equal("2 <color=#64472b>B</color>", NumberFormatSixDigitsSpecial(2e9));
        }

        [Fact]
        public void PercentagesAreSignedAndColouredBySign()
        {
            Assert.Equal(new[] { "+25%", "0%", "-10%" }, new[] { FloatToSignedPercentage(0.25f), FloatToSignedPercentage(0f), FloatToSignedPercentage(-0.1f) });
            Assert.Equal(new[] { "<color=green>+25%</color>", "<color=green>0%</color>", "<color=red>-10%</color>" },
                new[] { FloatToSignedPercentage(0.25f, true), FloatToSignedPercentage(0f, true), FloatToSignedPercentage(-0.1f, true) });
        }

        [Fact]
        public void TranslationFillsItsPlaceholdersInOrder()
        {
            Languages("{'Languages':['English'],'Terms':{'Sold':['Sold {0} for {1}']}}");
            // The arguments fill {0} and {1} in the order they are passed; with no arguments the
            // template comes back untouched.
            Assert.Equal("Sold Beetle for 30", LocHelper.GetTranslation("Sold", "Beetle", 30));
            Assert.Equal("Sold {0} for {1}", LocHelper.GetTranslation("Sold"));
        }
    }
}
