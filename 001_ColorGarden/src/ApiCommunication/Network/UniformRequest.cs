/*
 * Collects named request fields through chainable WithField calls.
 */
using System.Collections.Generic;

namespace ApiCommunication.Network
{
    public class UniformRequest
    {
        public Dictionary<string, object> Fields { get; } = new Dictionary<string, object>();

        public UniformRequest WithField(string name, object value)
        {
            // Uses indexer assignment, so a repeated name replaces the earlier value instead of
            // throwing.
            Fields[name] = value;
            return this;
        }
    }
}
