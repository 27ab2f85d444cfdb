// Stand-in for the GREE SDK's Authorizer (sign-in, not rebuilt): signs in a local user at once.
using System;

namespace Gree
{
	public static class Authorizer
	{
		// Host hook: a test sets it to make sign-in fail.
		public static bool FailLogin;

		public static void Login(Action<User> onSuccess, Action<string> onFailure)
		{
			if (FailLogin)
			{
				Platform.s_localUser = null;
				if (onFailure != null) onFailure("sign-in failed");
				return;
			}
			Platform.s_localUser = new User();
			if (onSuccess != null) onSuccess(Platform.s_localUser);
		}
	}
}
