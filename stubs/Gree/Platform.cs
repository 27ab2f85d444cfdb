// Stand-in for the GREE SDK's Platform: answers the user Authorizer.Login signed in, or null.
namespace Gree
{
	public static class Platform
	{
		internal static User s_localUser;

		public static User GetLocalUser() { return s_localUser; }
	}
}
