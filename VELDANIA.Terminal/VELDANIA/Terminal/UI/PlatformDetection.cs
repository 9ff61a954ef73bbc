using System;

namespace VELDANIA.Terminal.UI
{
	public static class PlatformDetection
	{
		/// <summary>
		/// True only on macOS. Mono reports macOS as PlatformID.Unix, like Linux, so there the
		/// kernel name from uname decides.
		/// </summary>
		public static bool IsMac
		{
			get
			{
				if (Environment.OSVersion.Platform == PlatformID.MacOSX)
					return true;
				if (Environment.OSVersion.Platform != PlatformID.Unix)
					return false;

				Mono.Unix.Native.Utsname uts;
				return Mono.Unix.Native.Syscall.uname(out uts) == 0 && uts.sysname == "Darwin";
			}
		}
	}
}
