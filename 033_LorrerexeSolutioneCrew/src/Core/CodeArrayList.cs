/*
 * Keeps Code key/description pairs in a serializable CollectionBase list. Add does not check for
 * duplicate keys. Remove, Replace and Contain search linearly with exact, case-sensitive key
 * equality; Remove and Replace act on the first match only.
 */
using System;
using System.Collections;

namespace Lorrerex.eSolution.eCrew.Core
{
  /// <summary>
  /// Code Entity.
  /// Uses binary as serialization because of viewstate secure issue 
  /// </summary>
  [Serializable()]
  public class Code
	{
    public string Key = "";
    public string Desc = "";

		public Code()
		{
		}
	}

  /// <summary>
  /// Code ArrayList. 
  /// Uses binary as serialization because of viewstate secure issue 
  /// </summary>
  [Serializable()]
  public class CodeArrayList : CollectionBase
  {
    public void Add(Code itm)
    {
      this.List.Add(itm);
    }

    public Code Item(int index)
    {
      // The cast is needed because CollectionBase stores plain objects. An index outside the list
      // throws ArgumentOutOfRangeException.
      return (Code)List[index];
    }

    public void Add(string code, string descr)
    {
      Code a = new Code();
      a.Key = code;
      a.Desc = descr;
      this.List.Add(a);
    }

    public void Remove(string code)
    {
      for (int i = 0; i < this.List.Count; i++)
      {
        if (((Code)this.List[i]).Key == code)
        {
          this.List.RemoveAt(i);
          return;
        }
      }
    }

    public void Replace(string oldCode, string newCode, string newDescr)
    {
      // Changes the key and description in place without checking whether newCode already exists,
      // so a duplicate key can result.
      for (int i = 0; i < this.List.Count; i++)
      {
        if (((Code)this.List[i]).Key == oldCode)
        {
          ((Code)this.List[i]).Key = newCode;
          ((Code)this.List[i]).Desc = newDescr;
          return;
        }
      }
    }

    public bool Contain(string code)
    {
      for (int i = 0; i < this.List.Count; i++)
      {
        if (((Code)this.List[i]).Key == code) return true;
      }
      return false;
    }

  }
}
