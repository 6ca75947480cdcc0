/*
 * Supplies a byte array the same way: Data returns null unless IsPopulated is set, and otherwise
 * passes the Base64-decoded data, the order table and the key to one helper call and returns its
 * result.
 */
using System;

namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle
    {
    	public static byte[] Data() {
    		if (!IsPopulated) {
    			return null;
    		}
            return Obfuscator.DeObfuscate(data, order, key); }
        /// <summary>
        /// Decoded once, when the class is first initialized.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("ke+uq0Tw9gRUc7uL5TTGjkqPyjXl+72lOMJnu4m9TE2jWsGsmpyR7PjJRgAwQT6BcLH7iDW6/1MB/M92cPP98sJw8/jwcPPz8nVSlPBJP5h1kpXs057udpMgCx3gDxjbqesAqAvPM8tx1MqQUHXyYhNGtvg3XzhNEp61Fedaq7Zcc2aoWuvXxe/bGoxjOljcXIYy/Z5fpveMGupOpvFY5bfYYxoD0dvJ0wFH+KIfX5YElyFndQAZNGqSO0OpeYhyT+Tkg4qUswcOYcaJA2dfQbaZE6CDrkI7dGkn9eCLaHPq7V4Jnjvg0nBxX4oc4gJXbHRUmi2Fl1Mtq91JRUuIC4kmAKPCcPPQwv/0+9h0unQF//Pz8/fy8QKie6ToSXFWTfDx8/Lz");
        private static int[] order = new int[] { 6,9,2,9,9,10,12,9,11,13,13,13,13,13,14 };
        private static int key = 242;
        public static readonly bool IsPopulated = true;
    }
}
