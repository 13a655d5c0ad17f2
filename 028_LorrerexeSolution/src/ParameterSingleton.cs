/*
 * Gives every caller the same ParameterAdapter through Instance, created only when Instance is
 * first read.
 */
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution
{
	public class ParameterSingleton
	{
		public ParameterSingleton()
		{
		}

		class Nested
		{
			static Nested()
			{
			}

			internal static readonly ParameterAdapter instance = new ParameterAdapter();
		}

		public static ParameterAdapter Instance
		{
			get
			{
				return Nested.instance;
			}
		}
	}
}
