using UnityEngine;

/// <summary>
/// The on-screen button that the player holds to drag the whole board.
/// </summary>
public class FakeButton : MonoBehaviour
{
	/// <summary>
	/// True exactly while the button is held.
	/// </summary>
	public static bool fakeButton;
	
	void OnPress( bool isPressed )
	{
		fakeButton = isPressed;
	}
}
