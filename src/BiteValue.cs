using UnityEngine;

public class BiteValue : MonoBehaviour
{
	public int biteValue;
	public string biteName;
}
