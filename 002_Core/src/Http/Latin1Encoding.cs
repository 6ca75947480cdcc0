/*
 * Supplies an ISO-8859-1 encoding, falling back to a one-byte-per-char implementation when the
 * platform cannot provide one. Encoding keeps each char as a single byte and writes '?' for any
 * char above U+00FF. Decoding widens each byte back into a char, so byte and char counts always
 * equal the input length.
 */
using System;
using System.Text;

namespace Core.Http
{
    public class Latin1Encoding : Encoding
    {
        private const char MaxChar = 'ÿ';
        private const byte Substitution = 63; // 63 is the value of '?', the replacement for invalid characters

        public static readonly Encoding Encoding;

        static Latin1Encoding()
        {
            try
            {
                // GetEncoding throws ArgumentException when the name is not supported, and that
                // selects the fallback.
                Encoding = GetEncoding("iso-8859-1");
            }
            catch (ArgumentException)
            {
                // unable to get the encoding via the usual route so create a blind instance and assume that it's complete
                Encoding = new Latin1Encoding();
            }
        }

        /// <summary>
        /// Private, so only the static constructor creates the fallback instance.
        /// </summary>
        private Latin1Encoding()
        {
        }

        public override int GetByteCount(char[] chars, int index, int count)
        {
            return count;
        }

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
        {
            for (var i = 0; i < charCount; i++)
            {
                var charValue = chars[charIndex + i];
                // For example, 'é' (0xE9) becomes byte 0xE9, while '€' (0x20AC) becomes 63.
                bytes[byteIndex + i] = charValue > MaxChar ? Substitution : (byte)charValue;
            }

            return charCount;
        }

        public override int GetCharCount(byte[] bytes, int index, int count)
        {
            return count;
        }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
        {
            for (var i = 0; i < byteCount; i++)
            {
                chars[charIndex + i] = (char)bytes[byteIndex + i];
            }

            return byteCount;
        }

        public override int GetMaxByteCount(int charCount)
        {
            return charCount; //1 to 1 mapping
        }

        public override int GetMaxCharCount(int byteCount)
        {
            return byteCount; //1 to 1 mapping
        }
    }
}
