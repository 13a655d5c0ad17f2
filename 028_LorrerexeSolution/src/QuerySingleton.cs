/*
 * Gives every caller the same QueryAdapter through Instance, created only when Instance is first
 * read.
 */
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution
{
	public class QuerySingleton
	{
		public QuerySingleton()
		{
		}

		class Nested
		{
			static Nested()
			{

			}

			internal static readonly QueryAdapter instance = new QueryAdapter();
		}

		public static QueryAdapter Instance
		{
			get
			{
				return Nested.instance;
			}
		}
	}
}
