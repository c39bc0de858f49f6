/*
 * Plain holder for a login reply's msg payload and result flag.
 */
using UnityEngine;

public class LogInData {
	
	public object msg;
	public bool result;
}
