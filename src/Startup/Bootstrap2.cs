using System.Reflection;
using System.Runtime.CompilerServices;
namespace Startup
{
	internal class Bootstrap2
	{
		internal static Module ExecutingModule;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ProbeTypeToken(int typemdt)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Bootstrap2()
		{
		}
		/// <summary>
		/// The static constructor runs once, before the first use of Bootstrap2, so setup runs
		/// before any member is read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static Bootstrap2()
		{
			dVEuSG09cgHFZQjB1C.RuntimeSetup.Initialize();
			Bootstrap.Bootstrapper.Initialize();
			// This is set after both initializers, so ExecutingModule stays null until they
			// return.
			ExecutingModule = typeof(Bootstrap2).Assembly.ManifestModule;
		}
	}
}
