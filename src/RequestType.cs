/*
 * Request methods, with NULL as 0 and therefore the default value.
 */
using UnityEngine;

public enum RequestType
{
	NULL,
	POST,
	GET,
	MULTIFORMPOST
}
