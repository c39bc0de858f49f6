using UnityEngine;

/// <summary>
/// This class will not contain any view object only should be used for view handelling and animation management.
/// </summary>
public class RoomView : BaseView 
{
	
}
