using UnityEngine;

namespace Core
{
	/// <summary>
	/// Base of the game's data scripts; Awake is virtual so a derived script extends it.
	/// </summary>
	public class Base : MonoBehaviour
	{
		public virtual void Awake()
		{
			Debug.Log(GetType().Name + " awake");
		}
	}
}
