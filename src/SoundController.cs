/*
 * Each static Play method passes Play a selector for one clip field. Play reads that field from
 * the current instance and plays it as a one-shot, so several sounds can overlap on the one
 * source.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sound effects through the AudioSource beside it. The static methods go through
/// the last instance woken, and do nothing while there is none.
/// </summary>
public class SoundController : MonoBehaviour {
	/// <summary>
	/// The clips are set on the component, and the static methods read them through the instance,
	/// not copies.
	/// </summary>
	public AudioClip goal;
	public AudioClip outOfBounds;
	public AudioClip penalty;
	public AudioClip ballShot;
	public AudioClip flickoff;
	public AudioClip buttonClick;
	public AudioClip menuCollapse;
	public AudioClip menuExpand;
	public AudioClip formationSelect;
	public AudioClip menuAccept;
	public AudioClip ballBounce;

	private static SoundController _instance;
	private AudioSource _audioSource;

	private void Awake() {
		_instance = this;
		// Play reuses this cached source and does not look it up again on each call.
		_audioSource = GetComponent<AudioSource>();
	}

	/// <summary>
	/// The selector runs twice, once for the null check and once to play. A clip field left empty
	/// plays nothing.
	/// </summary>
	private static void Play(System.Func<SoundController, AudioClip> clip) {
		if (_instance != null && clip(_instance) != null) {
			_instance._audioSource.PlayOneShot(clip(_instance));
		}
	}

	public static void PlayGoal() { Play(s => s.goal); }
	public static void PlayOutOfBounds() { Play(s => s.outOfBounds); }
	public static void PlayPenalty() { Play(s => s.penalty); }
	public static void PlayBallShot() { Play(s => s.ballShot); }
	public static void PlayFlickoff() { Play(s => s.flickoff); }
	public static void PlayButtonClick() { Play(s => s.buttonClick); }
	public static void PlayMenuCollapse() { Play(s => s.menuCollapse); }
	public static void PlayMenuExpand() { Play(s => s.menuExpand); }
	public static void PlayFormationSelect() { Play(s => s.formationSelect); }
	public static void PlayMenuAccept() { Play(s => s.menuAccept); }
	public static void PlayBallBounce() { Play(s => s.ballBounce); }
}
