using System.Data;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Scanner.Managers
{
    /// <summary>A scanner setting: a CFG_PARAM row of a module (Category), its code (Param) and values.</summary>
    public class ParamView
    {
        public int? Id { get; set; }
        public string Category { get; set; }
        public string Param { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Reads and keeps the scanner settings (the scanner's Setting page) in CFG_PARAM: MODULE = Category,
    /// CODE = Param, VALUE1 = Value, DESCRIPTION = Description.
    /// </summary>
    public class ParamManager
    {
        readonly ParamHandler handler;
        public ParamManager(CredentialToken credential) { handler = new ParamHandler(credential); }

        public DataTable Get(string category, string param = "")
        {
            return handler.Get(new ParamParam { Field = ParamParam.Fields.All, Query = { Module = category, Code = param } });
        }

        public int Insert(ParamView view)
        {
            return handler.Insert(new ParamEntity { Module = view.Category, Code = view.Param, Value1 = view.Value, Description = view.Description });
        }

        public int Update(ParamView view)
        {
            return handler.Update(new ParamEntity { Id = view.Id, Module = view.Category, Code = view.Param, Value1 = view.Value, Description = view.Description });
        }

        public int Delete(ParamView view)
        {
            return handler.Delete(new ParamEntity { Id = view.Id });
        }
    }
}
