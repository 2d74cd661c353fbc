/*
 * Holds the result of compiling a record script, either a parsed expression or a DynamicFunction
 * instance, and runs it against a record. The function variant has its CrudAPI and company client
 * assigned through SetCompany or Evaluate before it runs.
 */
using Torlatec.Script;
using Torlatec.Common;
using ZenmeTor.System;
using Torlatec.ClientTools.DataModel;

namespace ZenmeTor.Plugin
{
    /// <summary>
    /// Base class for compiled C# record functions. Api and Company are assigned by
    /// TorlatecCompileResult before the function is used.
    /// </summary>
    public abstract class DynamicFunction
    {
        public CrudAPI Api;
        public CompanyClient Company;
        public virtual void Manipulate(object _rec)
        {
        }
        public virtual object ReturnValue(object _rec)
        {
            return null;
        }
    }

    public class TorlatecCompileResult
    {
        public readonly expressionStart expr;
        public readonly DynamicFunction method;
        public TorlatecCompileResult(expressionStart expr)
        {
            this.expr = expr;
        }
        public TorlatecCompileResult(DynamicFunction method)
        {
            this.method = method;
        }

        /// <summary>
        /// Assigns null when the company is not a CompanyClient, and does nothing for an expression
        /// result.
        /// </summary>
        public void SetCompany(Torlatec.DataModel.Company comp)
        {
            if (method != null)
                method.Company = comp as CompanyClient;
        }
        public void SetCompany(CrudAPI api)
        {
            if (method != null)
            {
                method.Company = api.CompanyEntity as CompanyClient;
                method.Api = api;
            }
        }

        /// <summary>
        /// The expression takes precedence: the record is bound to the "rec" extern, the same name
        /// under which TorlatecScript registers the record type. When neither an expression nor a
        /// method is set, nothing runs.
        /// </summary>
        public void Evaluate(TorlatecBaseEntity record, CrudAPI api)
        {
            if(expr != null)
            {
                expr.SetExtern("rec", record);
                expr.Evaluate();
            }
            else if(method != null)
            {
                method.Api = api;
                method.Manipulate(record);
            }
        }
    }
}
