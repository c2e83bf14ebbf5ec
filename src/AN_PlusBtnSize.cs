/*
 * Plus button sizes, numbered from small (0) to standard (3).
 */
using UnityEngine;

public enum AN_PlusBtnSize  {

	SIZE_SMALL 		= 0, 
	SIZE_MEDIUM 	= 1, 
	SIZE_TALL 	 = 2, 
	SIZE_STANDARD 	 = 3
	
}
