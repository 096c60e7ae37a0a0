using UnityEngine;

/// <summary>
/// Plays the menu and gameplay sound effects while GamePrefs.SFXEnabled. Clips are looked up by
/// the enum's number; the game-over tally plays on its own channel so that it can be cut short.
/// </summary>
public class AudioController : MonoBehaviour
{
    public enum MenuAudioType
    {
        GAME_OVER_TALLY_SCORES,
        GENERIC_NAVIGATE_FORWARD,
        MISSION_MENU_MISSION_COMPLETE,
        MISSION_MENU_SET_COMPLETE,
        NOTIFICATION,
        SPEND_COINS,
        SPEND_GEMS
    }

    public enum GameplayAudioType
    {
        ENEMY_DEATH,
        JUMP_CLOUD_PLATFORM,
        NEW_HIGH_SCORE,
        PICKUP_LETTER,
        PLAYER_KILLED_BY_ENEMY,
        PLAYER_KILLED_BY_LASER,
        REVIVE
    }

    public static AudioController instance;

    public AudioSource guiSource;
    public AudioSource gameplaySource;
    public AudioSource killChannel;

    public AudioClip[] menuClips;
    public AudioClip[] gameplayClips;
    public AudioClip gameOverScreenScoresTally;

    private void Awake()
    {
        instance = this;
    }

    public void PlayGUISFX(MenuAudioType type)
    {
        if (!GamePrefs.SFXEnabled)
        {
            return;
        }

        if (type == MenuAudioType.GAME_OVER_TALLY_SCORES)
        {
            killChannel.clip = gameOverScreenScoresTally;
            killChannel.Play();
        }
        else
        {
            guiSource.PlayOneShot(menuClips[(int)type]);
        }
    }

    public void PlayGameplaySFX(GameplayAudioType type, float delay = 0f)
    {
        if (!GamePrefs.SFXEnabled)
        {
            return;
        }

        gameplaySource.clip = gameplayClips[(int)type];
        gameplaySource.PlayDelayed(delay);
    }

    public void StopAudioOnKillChannel()
    {
        killChannel.Stop();
    }
}
