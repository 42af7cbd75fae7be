/*
 * Thin wrapper over I2 Localization's LocalizationManager.GetTranslation that adds positional
 * placeholder substitution on the translated text.
 */
using I2.Loc;

namespace Calletix
{
    public static class LocHelper
    {
        /// <summary>
        /// 格式化字符串
        /// </summary>
        /// <param name="str"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private static string Format(string str, params object[] args)
        {
            // Each "{i}" is replaced everywhere with args[i]. For example, "{0} of {1}" with (3,
            // 5) gives "3 of 5". Placeholders beyond the argument count stay as literal text.
            if (args == null || args.Length == 0) return str;
            string result = str;
            for (var i = 0; i < args.Length; i++)
            {
                result = result.Replace("{" + i + "}", args[i].ToString());
            }

            return result;
        }
        
        /// <summary>
        /// 获取翻译字符串
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetTranslation(string key)
        {
            return LocalizationManager.GetTranslation(key);
        }
        
        /// <summary>
        /// 获取翻译字符串并格式化
        /// </summary>
        /// <param name="key"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string GetTranslation(string key, params object[] args)
        {
            // Translation happens first, so placeholders must appear in the translated text
            // itself.
            string original = LocalizationManager.GetTranslation(key);
            return Format(original, args);
        }
    }
}
