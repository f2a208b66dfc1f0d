// Stand-in for the GameAnalytics plug-in: design events and new users are printed instead of
// being sent.
using System.Globalization;
using UnityEngine;

public class GA
{
	public static readonly GA_API API = new GA_API();
}

public class GA_API
{
	public readonly GA_Design Design = new GA_Design();
	public readonly GA_User User = new GA_User();
}

public class GA_Design
{
	public void NewEvent(string eventName, float value)
	{
		Debug.Log("GA: " + eventName + " " + value.ToString(CultureInfo.InvariantCulture));
	}
}

public class GA_User
{
	public enum Gender
	{
		Unknown,
		Male,
		Female
	}

	public void NewUser(Gender gender, int? birthYear, int? friendCount, string a, string b, string platform, string c, string d, string e, string f, string g)
	{
		Debug.Log("GA: new user (" + platform + ")");
	}
}
