/*
 * Gives every caller the same EmpAdapter through Instance, created only when Instance is first
 * read.
 */
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution
{
	public class EmpSingleton
	{
		public EmpSingleton()
		{
		}

		class Nested
		{
			static Nested()
			{

			}

			internal static readonly EmpAdapter instance = new EmpAdapter();
		}

		public static EmpAdapter Instance
		{
			get
			{
				return Nested.instance;
			}
		}
	}
}
