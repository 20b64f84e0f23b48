using System.Text;

namespace SolvoTix
{
    /// <summary>
    /// Skladani retezcu pres jeden znovupouzivany StringBuilder.
    /// <para>Calls are serialized by a lock, so worker threads may use it too.</para>
    /// </summary>
    public class CStringBuilder
    {
        private static readonly CStringBuilder instance = new CStringBuilder();

        public static CStringBuilder Instance
        {
            get { return instance; }
        }

        private readonly StringBuilder builder = new StringBuilder(256);

        private CStringBuilder()
        {
        }

        /// <summary>
        /// Spoji casti do jednoho retezce, e.g. ("chunk_", 10, ",", 0) gives "chunk_10,0".
        /// </summary>
        public string ToString(params object[] pParts)
        {
            lock (builder)
            {
                builder.Length = 0;
                for (int i = 0; i < pParts.Length; i++)
                {
                    builder.Append(pParts[i]);
                }
                return builder.ToString();
            }
        }
    }
}
