/*
 * Provides a byte array on demand. Data checks the IsPopulated flag and returns null when it is
 * unset; otherwise it passes three private static fields (the Base64-decoded data, the order table
 * and the key) to one helper call and returns that call's result. All four fields are set only by
 * their static initializers, so every call works from the same inputs and needs no set-up call
 * first.
 */
using System;

namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        public static byte[] Data() {
        	// Callers must handle a null return, but with IsPopulated fixed at true this branch is
        	// never taken.
        	if (!IsPopulated) {
        		return null;
        	}
            return Obfuscator.DeObfuscate(data, order, key); }
        /// <summary>
        /// Decoded from Base64 once, during static initialization; a malformed string would throw a
        /// FormatException there, which surfaces as a TypeInitializationException on first use of
        /// the class.
        /// </summary>
        private static byte[] data = System.Convert.FromBase64String("oQ7buu8gehsMS2TgDGXhReCn2FYmp897zZOlG/8kGIpJ8uRo8MnyK+639uTk4vry5Lf29PTy5+P2+fTyPDTmBdDEwlY4uNYkb2x051pxNNu4pxZUkZ+8kZaSkpCVlacWIY0WJO2nFZbhp5mRlMKKmJaWaJOTlJWWkHvqrhQcxLdEr1MmKA3YnfxovGveT+EIpIPyNuADXrqVlJaXljQVlrf48bfj//K34//y+bf25+f7/vT2kpeUFZaYl6cVlp2VFZaWl3MGPp7S6Yjb/McB1h5T4/WchxTWEKQdFrf2+fO39PLl4/7x/vT24/74+bfnn8mnFZaGkZTCireTFZafpxWWk6cgjCoE1bOFvVCYiiHaC8n0X9wXgLN1fEYg50iY0nawXWb673pwIoCAFZaXkZ69Ed8RYPTzkpanFmWnvZEcjh5Jbtz7YpA8taeVf4+pb8eeRJqRnr0R3xFgmpaWkpKXlBWWlpfLgaeDkZTCk5SEmtbn5/vyt8X4+OPwGJ8jt2BcO7u3+OchqJanGyDUWClj5Ax5RfOYXO7Yo081qW7vaPxfkZTCipmTgZODvEf+0APhnmlj/Bo/S+m1ol2yQk6YQfxDNbO0hmA2O+P/+OX+4+6mgaeDkZTCk5SEmtbnzjCSnuuA18GGieNEIBy0rNA0QvinhpGUwpOdhJ3W5+f78rfe+fS5pvnzt/T4+fP+4/74+eS3+PG34uTy4/7x/vT24/K39e639vnut+f25eO31NanFZa1p5qRnr0R3xFgmpaWlsXy+/72+fTyt/j5t+P//uS39PLl86K0gtyCzookA2BhCwlYxy1Wz8eIEhQSjA6q0KBlPgzXGbtDJgeFT/vyt9759LmmsaezkZTCk5yEitbnk5GElcLEpoSnhpGUwpOdhJ3W5+e51zFg0Nron8mniJGUwoq0k4+ngVf0pOBgrZC7wXxNmLaZTS3kjtgi6NY/D25GXfELs/yGRzQsc4y9VIhejuViyplC6MgMZbKULcIY2sqaZqqx8LcdpP1gmhVYSXw0uG7E/czzpKHNp/WmnKeekZTCk5GElcLEpoSYCqpkvN6/jV9pWSIumU7Ji0Fcqru39PLl4/7x/vT24/K35/j7/vTu5fb04/708rfk4/bj8vry+ePkuaeIBkyJ0Md8knrJ7hO6fKE1wNvCexeDvEf+0APhnmlj/Bq51zFg0Nron7yRlpKSkJWWgYn/4+Pn5K24uOACCe2bM9AczEOBoKRcU5jaWYP+RiKtOmOYmZcFnCa2gbnjQquaTPWB4OC59ufn+/K59Pj6uPbn5/vy9PZOoehWEMJOMA4updVsT0LmCek2xef78rfF+Pjjt9TWp4mAmqehp6Ol/vH+9Pbj/vj5t9bi4//45f7j7qaipaajp6ShzYCapKKnpaeupaajp/X78rfk4/b58/bl87fj8uX65Lf2pxWTLKcVlDQ3lJWWlZWWlaeakZ7n+/K31PLl4/7x/vT24/74+bfW4r0R3xFgmpaWkpKXp/WmnKeekZTCkaeYkZTCioSWlmiTkqeUlpZop4qxp7ORlMKTnISK1ufn+/K31PLl4xjkFvdRjMyeuAUlb9PfZ/evCYJixz0dQk1za0eekKAn4uK2");
        private static int[] order = new int[] { 48,26,40,24,37,28,51,27,41,14,25,45,33,59,53,34,16,47,33,21,50,30,54,28,52,53,43,39,59,38,50,49,52,40,49,57,47,50,56,41,54,44,46,49,52,57,54,59,59,58,51,57,52,54,59,57,58,58,59,59,60 };
        private static int key = 151;
        public static readonly bool IsPopulated = true;
    }
}
