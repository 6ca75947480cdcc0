// Stand-in for XLog's string builder pool: a fixed number of builders handed out and taken back.
using System.Text;

namespace XLog.Formatters
{
    /// <summary>
    /// Lends eight pooled builders; beyond that, Get returns a new one with index -1, which Return
    /// ignores.
    /// </summary>
    public static class FixedStringBuilderPool
    {
        private const int Size = 8;
        private static readonly StringBuilder[] Builders = new StringBuilder[Size];
        private static readonly bool[] Taken = new bool[Size];

        public static StringBuilder Get(out int index)
        {
            lock (Builders)
            {
                for (index = 0; index < Size; index++)
                {
                    if (Taken[index])
                        continue;
                    Taken[index] = true;
                    return Builders[index] ?? (Builders[index] = new StringBuilder());
                }
            }
            index = -1;
            return new StringBuilder();
        }

        public static void Return(int index, StringBuilder builder)
        {
            if (index < 0)
                return;
            builder.Clear();
            lock (Builders)
            {
                Taken[index] = false;
            }
        }
    }
}
