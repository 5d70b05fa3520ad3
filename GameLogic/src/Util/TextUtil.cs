using System.Text.RegularExpressions;

namespace Util
{
    public class TextUtil
    {
        public static string FormatText(string text)
        {
            // An empty match means there is no placeholder. Only the first placeholder is replaced
            // (each copy of it); the lazy .+? stops at its own closing brace.
            string regexStr = Regex.Match(text, "\\{!.+?\\}").Value;
            if (regexStr.Length < 3)
            {
                return text;
            }

            // 去除前缀和后缀，例如：{!a}，去除后为 a
            string result = regexStr.Substring(2, regexStr.Length - 3);

            return text.Replace(regexStr, Global.KeyMap.keyNameMap[result]);
        }
    }
}
