/// <summary>
/// Shared REST settings: a date-time format pattern and a timeout value.
/// </summary>
public class RestConstantes
{
	public const string DATE_FORMAT = "dd-MM-yyyy HH:mm:ss";
	public const int TIMEOUT = 5000;

	public RestConstantes() {}
}
