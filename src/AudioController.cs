using UnityEngine;

/// <summary>
/// Singleton holding the game's sounds, reached through "me".
/// </summary>
public class AudioController : MonoBehaviour
{
	public static AudioController me;
	
	public AudioSource gameOverNewHighScore;
	
	public AudioSource gameOverNoNewHighScore;
	
	public AudioSource shapeDenied;
	
	public AudioSource shapeCollected;
	
	void Start()
	{
		me = this;
	}
}
