/// <summary>
/// Carries no data or behaviour; its one constructor takes no arguments and does nothing.
/// </summary>
public class SoapResponse
{
	public SoapResponse()
	{
	}
}
