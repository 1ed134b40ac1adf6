/// <summary>
/// Plain holder of an object's type and its elevation and wall-fit flags, all set by the
/// constructor.
/// </summary>
public class ObjectProperties
{
	public string objectType;

	public bool canChangeElevation;

	public bool autoFitWithWall;

	public ObjectProperties(string oT, bool cCE, bool aFWW)
	{
		objectType = oT;
		canChangeElevation = cCE;
		autoFitWithWall = aFWW;
	}
}
