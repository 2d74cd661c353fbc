/*
 * Parses non-C# record scripts into a TorlatecCompileResult, registering RecordType under the
 * "rec" name that Evaluate later binds to the actual record.
 */
using System;
using Torlatec.Script;
using Torlatec.Common;

namespace ZenmeTor.Plugin
{
    public class TorlatecScript
    {
        public readonly parser px;
        public readonly bool UseCSharp;
        public Type RecordType;
        public bool ReturnValue;

        public TorlatecScript(bool UseCSharp)
        {
            this.UseCSharp = UseCSharp;
            if (!UseCSharp)
                px = new parser(null);
        }
        /// <summary>
        /// Returns null when UseCSharp is set, because no parser exists then, or when parsing
        /// yields no expression.
        /// </summary>
        public TorlatecCompileResult parse(string script, Torlatec.Script.ValueType returnType)
        {
            if (px != null)
            {
                if (RecordType != null)
                    px.SetExtern("rec", RecordType);
                var expr = px.parse(script, returnType);
                if (expr != null)
                    return new TorlatecCompileResult(expr);
            }
            return null;
        }
    }
}
