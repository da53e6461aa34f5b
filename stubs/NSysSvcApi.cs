// Stand-in for the handheld's system service: it reports an E710 UHF module.
using System;

namespace NSysSvcApi
{
	public enum HW_TYPE_UHF { NONE, E710 }

	public struct HW_OPTIONS
	{
		public HW_TYPE_UHF UHF;
	}

	public class SysSvcApi : IDisposable
	{
		public void GetHardwareOptions( ref HW_OPTIONS options )
		{
			options.UHF = HW_TYPE_UHF.E710;
		}

		public void Dispose( )
		{
		}
	}
}
