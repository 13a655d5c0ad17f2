/*
 * Plain value types with public fields and no behaviour: Param describes one company's settings,
 * and Result carries a company lookup's outcome as a list of Param entries, country strings, a
 * success flag and error text.
 */
using System.Collections.Generic;
using Lorrerex.Shared;

namespace Lorrerex.Solution.Shared.Core.Entities
{
  public class CompanyEntity
  {
    public CompanyEntity()
    {

    }

    public struct Param
    {
      public string Code;
      public string Name;
      public string ShowName;
      public bool ShowCompany;
      public string IncludeCompany;
      public string ExcludeCompany;
      public string Country;
      public string Group;
      public string ShowCountry;
      public string ConnectionType;
      public string AdvDatabase;
      public string SqlDatabase;
    }
    public struct Result
    {
      public bool Success;
      public bool ShowCountry;
      public List<string> Countries;
      /// <summary>
      /// Each list item is a Param struct, so an item read from the list is a copy, and editing its
      /// fields changes nothing stored until it is written back.
      /// </summary>
      public List<Param> Companies;
      public string ErrMsg;
      public string ErrMsgDetail;
    }
  }
}
