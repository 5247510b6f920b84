/*
 * Holds a params argument array and returns that same array reference unchanged.
 */
namespace oles
{
	class MethodParams
	{
		private object[] fparam;

		public MethodParams(params object[] p)
		{
			fparam = p;
		}

		public object[] Parameter
		{
			get { return fparam; }
		}
	}
}
