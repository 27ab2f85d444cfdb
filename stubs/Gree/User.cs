// Stand-in for the GREE SDK's User: the signed-in local user; it carries nothing here.
namespace Gree
{
	public class User { }
}
