/*
 * Gives every caller the same CodeAdapter through Instance, created only when Instance is first
 * read.
 */
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution
{
	public class CodeSingleton
	{
		public CodeSingleton()
		{
		}

		class Nested
		{
			static Nested()
			{

			}

			internal static readonly CodeAdapter instance = new CodeAdapter();
		}

		public static CodeAdapter Instance
		{
			get
			{
				return Nested.instance;
			}
		}
	}
}
