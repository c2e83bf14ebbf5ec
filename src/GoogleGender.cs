using UnityEngine;

/// <summary>
/// Gender values, with Unknown as 0.
/// </summary>
public enum GoogleGender {

	Unknown 	 = 0,
	Male 	 = 1,
	Female 	 = 2
	
}
