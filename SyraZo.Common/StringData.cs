namespace SyraZo.Common
{
    /// <summary>
    /// Masks personal data for display.
    /// </summary>
    public static class StringData
    {
        /// <summary>
        /// Kind 0 (names) keeps the first character and, from three characters on, the last; kind 1 (card and ID
        /// numbers) keeps up to four characters at each end, a third of the text at most. Null and "" come back
        /// as given.
        /// </summary>
        public static string StringSec(string text, int kind)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            int head = kind == 0 ? 1 : System.Math.Min(4, text.Length / 3);
            int tail = kind == 0 ? (text.Length > 2 ? 1 : 0) : head;
            if (head + tail >= text.Length)
            {
                return text;
            }
            return text.Substring(0, head) + new string('*', text.Length - head - tail) + text.Substring(text.Length - tail);
        }
    }
}
