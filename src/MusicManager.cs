/*
 * Plays background music and short stings through two audio sources, choosing clips by looking up
 * enum keys in arrays filled in the inspector. Other code calls the Play and Stop methods. The
 * level theme and the start-round sting follow the environment stored on the PersistentGameManager
 * found in Start, while the end-round sting follows whichever music clip is currently assigned.
 * Every frame both sources are set to 0.3 volume while that manager reports a pause, and to 1
 * otherwise. The object survives scene loads, so the same sources carry music across levels.
 */
using System.Collections;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    /// <summary>
    /// _Music plays one clip at a time through clip and Play, so starting a track replaces the
    /// current one. _Sting uses PlayOneShot, so stings can overlap each other and the music.
    /// </summary>
    [Header("Audio Sources")]
    public AudioSource _Music;
    public AudioSource _Sting;
    
    /// <summary>
    /// Lookups scan the whole array and keep the last entry whose type matches, so with duplicate
    /// types the later entry wins.
    /// </summary>
    [Header("Music Tracks")]
    public MusicTrack[] musicTracks;
    [System.Serializable]
    public class MusicTrack {
        public MusicChoice type;
        public AudioClip track;
    }
    public enum MusicChoice {
        Menu,
        Customisation,
        Jungle,
        Forest,
        Desert,
        Snow,
        City
    }

    [Header("Stings")]
    public Sting[] stings;
    [System.Serializable]
    public class Sting {
        public StingChoice type;
        public AudioClip track;
    }
    public enum StingChoice {
        StartRoundGeneric,
        EndRound_Jungle,
        EndRound_Forest,
        EndRound_Desert,
        EndRound_Snow,
        EndRound_City,
        StartRound_Jungle,
        StartRound_Forest,
        StartRound_Desert,
        StartRound_Snow,
        StartRound_City,
        PlayersReady,
        TurkeyHuntStart,
        MonkeyLaugh,
        TurkeyHuntRound,
        TurkeyHuntGameEnd
    }

    private Coroutine fader;
    private PersistentGameManager gameManager;

    void Start() {

        // Update reads this manager's pause flag every frame, and PlayLevelThemeMusic and
        // PlayStartRoundSting read its environment.
        gameManager = FindObjectOfType<PersistentGameManager>();
        DontDestroyOnLoad(gameObject);
    }

    void Update() {

        // The inequality checks write volume only when it differs from the target. This runs every
        // frame, so any volume set elsewhere, including by FadeIn, is overwritten on the next
        // Update.
        if(gameManager.gameIsPaused) {

            if(_Music.volume != 0.3f)
                _Music.volume = 0.3f;

            if(_Sting.volume != 0.3f)
                _Sting.volume = 0.3f;
        } else {

            if(_Music.volume != 1f)
                _Music.volume = 1f;

            if(_Sting.volume != 1f)
                _Sting.volume = 1f;
        }
    }

    /// <summary>
    /// Raises music volume by 0.05 per step with a 0.01 second wait between steps. From 0 it takes
    /// 20 steps to reach 1, and the loop ends once volume is no longer below 1.
    /// </summary>
    private IEnumerator FadeIn() {

        while(_Music.volume < 1f) {
            _Music.volume += 0.05f;
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void PlaySpecificMusic(MusicChoice t) {

        AudioClip c = new AudioClip();
        for(int i = 0; i < musicTracks.Length; i++) {

            if(musicTracks[i].type == t) {
                c = musicTracks[i].track;
            }
        }

        // If no entry matches, c is still the clip created at the top of the method.
        _Music.clip = c;
        _Music.Play();
    }

    public void PlayLevelThemeMusic() {

        AudioClip clip = new AudioClip();

        // Each environment maps to the music track of the same name. Random has no case, so clip
        // keeps the value created above.
        switch(gameManager.environment) {
            case PersistentGameManager.EnvironmentType.City:
                for(int i = 0; i < musicTracks.Length; i++) {

                    if(musicTracks[i].type == MusicChoice.City) {
                        clip = musicTracks[i].track;
                    }
                }
                break;
            case PersistentGameManager.EnvironmentType.Desert:
                for(int i = 0; i < musicTracks.Length; i++) {

                    if(musicTracks[i].type == MusicChoice.Desert) {
                        clip = musicTracks[i].track;
                    }
                }
                break;
            case PersistentGameManager.EnvironmentType.Jungle:
                for(int i = 0; i < musicTracks.Length; i++) {

                    if(musicTracks[i].type == MusicChoice.Jungle) {
                        clip = musicTracks[i].track;
                    }
                }
                break;
            case PersistentGameManager.EnvironmentType.Forest:
                for(int i = 0; i < musicTracks.Length; i++) {

                    if(musicTracks[i].type == MusicChoice.Forest) {
                        clip = musicTracks[i].track;
                    }
                }
                break;
            case PersistentGameManager.EnvironmentType.Snow:
                for(int i = 0; i < musicTracks.Length; i++) {

                    if(musicTracks[i].type == MusicChoice.Snow) {
                        clip = musicTracks[i].track;
                    }
                }
                break;
        }

        _Music.clip = clip;
        _Music.Play();
    }

    public void PlayStartRoundSting() {

        AudioClip c = new AudioClip();
        // StartRoundGeneric is kept when the environment is Random, since only the five named
        // environments have cases.
        StingChoice t = StingChoice.StartRoundGeneric;

        switch(gameManager.environment) {
            case PersistentGameManager.EnvironmentType.Jungle:
                t = StingChoice.StartRound_Jungle;
                break;
            case PersistentGameManager.EnvironmentType.Forest:
                t = StingChoice.StartRound_Forest;
                break;
            case PersistentGameManager.EnvironmentType.City:
                t = StingChoice.StartRound_City;
                break;
            case PersistentGameManager.EnvironmentType.Snow:
                t = StingChoice.StartRound_Snow;
                break;
            case PersistentGameManager.EnvironmentType.Desert:
                t = StingChoice.StartRound_Desert;
                break;
        }

        for(int i = 0; i < stings.Length; i++) {

            if(stings[i].type == t) {
                c = stings[i].track;
            }
        }

        _Sting.PlayOneShot(c);
    }

    public void PlaySpecificSting(StingChoice s) {

        AudioClip c = new AudioClip();
        for(int i = 0; i < stings.Length; i++) {

            if(stings[i].type == s) {
                c = stings[i].track;
            }
        }

        _Sting.PlayOneShot(c);
    }
    
    /// <summary>
    /// Picks the end-round sting from the clip currently assigned to _Music, not from the manager's
    /// environment, so it follows whatever PlayLevelThemeMusic or PlaySpecificMusic last set. For
    /// example, if that clip is the Desert track, t becomes EndRound_Desert. For the Menu or
    /// Customisation track, or a clip not in musicTracks, t stays StartRoundGeneric.
    /// </summary>
    public void PlayEndRoundSting() {

        AudioClip c = new AudioClip();
        StingChoice t = StingChoice.StartRoundGeneric;

        for(int i = 0; i < musicTracks.Length; i++) {

            if(musicTracks[i].track == _Music.clip) {

                switch(musicTracks[i].type) {
                    case MusicChoice.Jungle:
                        t = StingChoice.EndRound_Jungle;
                        break;
                    case MusicChoice.Forest:
                        t = StingChoice.EndRound_Forest;
                        break;
                    case MusicChoice.City:
                        t = StingChoice.EndRound_City;
                        break;
                    case MusicChoice.Snow:
                        t = StingChoice.EndRound_Snow;
                        break;
                    case MusicChoice.Desert:
                        t = StingChoice.EndRound_Desert;
                        break;
                }
            } 
        }

        for(int i = 0; i < stings.Length; i++) {

            if(stings[i].type == t) {
                c = stings[i].track;
            }
        }

        _Sting.PlayOneShot(c);
    }

    public void StopMusic() {
        _Music.Stop();
    }

    public void StopStings() {
        _Sting.Stop();
    }

    /// <summary>
    /// StopMusic only calls Stop and leaves _Music.clip assigned, which PlayEndRoundSting still
    /// reads.
    /// </summary>
    public void StopAllMusicAndStings() {
        StopMusic();
        StopStings();
    }
}
