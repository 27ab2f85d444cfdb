// Stand-in for the device query plugin that names the network operator; this machine has none.
public class Carrier
{
	public static string GetCarrierName() { return ""; }
}
