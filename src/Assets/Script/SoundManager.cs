/*
 * Plays the game's music and effects through one persistent object that is created on first access
 * to Instance. Clips are loaded from Resources into a table keyed by clip name, and all playback
 * looks names up there. Music and button clicks go to a fixed AudioSource per channel, where a new
 * clip replaces the old one, while one-shot effects get a temporary child object that is destroyed
 * when the clip ends. Mute settings are kept as flags and applied to each channel as it is
 * created. Fades run as coroutines, which PlayAudioInChannel stops before it reuses their channel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Each channel owns one AudioSource on this GameObject, so two clips in the same channel can't
    /// overlap and a new one cuts off the old.
    /// </summary>
    public enum SoundChannel { BackgroundMusic, ButtonClick }

    #region Audio file names
    // BGM
    public const string BGM_TITLE = "Title Page BGM";
    /// <summary>
    /// These constants, BGM_TITLE included, are clip names compared against AudioClip.name in
    /// audioClipTable, not paths. For LoadAllSoundClips to pick a clip up, it must sit in a Sound
    /// folder inside Resources.
    /// </summary>
    public const string BGM_MAIN = "Main BGM";
		public const string BGM_STORE = "Gachapon BGM";
		public const string BGM_BATTLE = "Battle BGM";
    public const string BGM_WIN = "Battle Win";
    public const string BGM_LOSE = "Battle Lose";

    // SFX
    public const string SFX_FEED = "Feed";
    public const string SFX_INSUFFICIENT_FOOD = "Insufficient Food";
    public const string SFX_ATTACK = "Tap";
    public const string SFX_HEAL = "Potion Heal";

    public const string SFX_COIN = "Gold Pickup";
    public const string SFX_DIAMOND = "Diamond Pickup";
    public const string SFX_ITEM = "Item Pickup";
    
    public const string SFX_MONDIE = "Enemy Dead";
    public const string SFX_BOSSDIE = "Boss Dead";

		public const string SFX_SKILL_FIRE = "Ability FIRE";
		public const string SFX_SKILL_AIR = "Ability AIR";
		public const string SFX_SKILL_EARTH = "Ability EARTH";
    public const string SFX_SKILL_WATER = "Ability WATER";
    public const string SFX_SKILL_MAGMA = "Ability MAGMA";
    public const string SFX_SKILL_LIGHTNING = "Ability LIGHTNING";
    public const string SFX_SKILL_GRASS = "Ability GRASS";
    public const string SFX_SKILL_ICE = "Ability ICE";
    public const string SFX_SKILL_NEUTRAL = "Ability NEUTRAL";
    public const string SFX_SKILL_DARK = "Ability DARK";
    
    public const string SFX_GACHAPON_TRIGGER = "Gachapon Button";

    /// <summary>
    /// SFX_EVOLVE and SFX_LEVEL_UP name the same clip, so both events sound alike.
    /// </summary>
    public const string SFX_EVOLVE = "Character Level Up & Evolution";
    public const string SFX_LEVEL_UP = "Character Level Up & Evolution";

    /// <summary>
    /// Several button constants resolve to the same "General Button" clip.
    /// </summary>
    public const string SFX_MAIN_BUTTON = "General Button";
    public const string SFX_SIDE_BUTTON = "General Button";
    public const string SFX_START_GAME_BUTTON = "Start Button";
    public const string SFX_SWAPPING_BUTTON = "Character Swapping";
    public const string SFX_DIALOGUE_BUTTON = "General Button";
    public const string SFX_CLOSE_BUTTON = "General Button";
    #endregion

    /// <summary>
    /// Folder relative to a Resources folder, used by LoadAllSoundClips and LoadAudioClipByName.
    /// </summary>
    private const string soundPath = "Sound";

    /// <summary>
    /// Only the Instance getter assigns this, so Instance always returns the object the getter
    /// created itself.
    /// </summary>
    private static SoundManager instance;

    /// <summary>
    /// Makes LoadAllSoundClips load the folder at most once; the other load methods neither check
    /// nor set it.
    /// </summary>
    private bool isSoundLoaded = false;

    /// <summary>
    /// Keyed by AudioClip.name. The first clip loaded under a name wins, and later clips with the
    /// same name are ignored.
    /// </summary>
    private Dictionary<string, AudioClip> audioClipTable = new Dictionary<string, AudioClip>();
    /// <summary>
    /// One AudioSource per channel, all on this GameObject and created by AddChannel.
    /// </summary>
    private Dictionary<SoundChannel, AudioSource> channelAudioSource = new Dictionary<SoundChannel, AudioSource>();
    
    /// <summary>
    /// Every fade started is kept here, so PlayAudioInChannel can stop the fades on a source it is
    /// about to reuse; entries stay after a fade ends.
    /// </summary>
    private List<FadeOutAudioSourceCoroutine> fadeOutCoroutineList = new List<FadeOutAudioSourceCoroutine>();

    /// <summary>
    /// Playlist for PlayBackgroundMusic, stepped by currentBackgroundMusicIndex; it starts empty.
    /// </summary>
    private List<string> backgroundMusicList;
    private int currentBackgroundMusicIndex;
    
    /// <summary>
    /// User settings, stored even while a channel is missing so AddChannel can apply them later;
    /// isSoundEffectsOn also gates PlayAudio.
    /// </summary>
    private bool isBackgroundMusicOn = true;
    private bool isSoundEffectsOn = true;

    /// <summary>
    /// Name of the looping track PlayBGM last started. An empty value means none, so the next
    /// PlayBGM always plays.
    /// </summary>
    private string currentBGM;

    #region Methods
    /// <summary>
    /// First access creates a GameObject carrying this component and keeps it across scene loads.
    /// AddComponent runs Awake immediately, so both channels exist before the getter returns.
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = new GameObject("SoundManager");
                instance = obj.AddComponent<SoundManager>();
                DontDestroyOnLoad(obj);
            }
            return instance;
        }
    }

    /// <summary>
    /// AddChannel also applies the current mute flags to each new source.
    /// </summary>
    private void Awake()
    {
        backgroundMusicList = new List<string>();
        currentBackgroundMusicIndex = 0;
        currentBGM = string.Empty;
        
        // Add all channels (type) needed
        AddChannel(SoundChannel.BackgroundMusic);
        AddChannel(SoundChannel.ButtonClick);
    }

    #region Load & unload sound
    /// <summary>
    /// Load all sound clips in "Resources/Sound" folder.
    /// </summary>
    public void LoadAllSoundClips()
    {
        // Later calls do nothing, even after clips have been unloaded by name.
        if (!isSoundLoaded)
        {
            LoadAllSoundFromFolder(soundPath);

            isSoundLoaded = true;
        }
    }

    /// <summary>
    /// Load all sound from the given folder path.
    /// </summary>
    /// <param name="path"></param>
    public void LoadAllSoundFromFolder(string path)
    {
        // LoadAll returns every AudioClip under that path across Resources folders; an empty
        // result leaves the table unchanged.
        AudioClip[] clips = Resources.LoadAll<AudioClip>(path);

        foreach (AudioClip c in clips)
        {
            AddAudioClipToTable(c);
        }
    }

    /// <summary>
    /// Load sound by file path.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public bool LoadAudioClipByPath(string path)
    {
        // The path is relative to a Resources folder and given without a file extension. Returns
        // false when nothing loads, leaving the table as it was.
        AudioClip audioClip = Resources.Load<AudioClip>(path);

        if (audioClip != null)
        {
            AddAudioClipToTable(audioClip);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Load sound by file name.
    /// </summary>
    /// <param name="name"></param>
    public void LoadAudioClipByName(string name)
    {
        // Like LoadAudioClipByPath, but under soundPath and with no result, so a missing clip goes
        // unreported.
        AudioClip clip = Resources.Load<AudioClip>(soundPath + "/" + name);
        if (clip != null)
        {
            AddAudioClipToTable(clip);
        }
    }

    /// <summary>
    /// Add an audio clip to table.
    /// </summary>
    /// <param name="audioClip"></param>
    private void AddAudioClipToTable(AudioClip audioClip)
    {
        // A clip whose name is already present is skipped, so reloading a folder doesn't replace
        // existing entries.
        if (!audioClipTable.ContainsKey(audioClip.name))
        {
            audioClipTable.Add(audioClip.name, audioClip);
        }
        else
        {
        }
    }

    /// <summary>
    /// Unload audio by audio clip name.
    /// </summary>
    /// <param name="audioClipName"></param>
    public void UnloadAudioByName(string audioClipName)
    {
        // Unknown names are ignored.
        if (audioClipTable.ContainsKey(audioClipName))
        {
            audioClipTable.Remove(audioClipName);

            // Remove the audio if it is being played
            AudioSource[] sources = GetComponentsInChildren<AudioSource>();
            // GetComponentsInChildren covers both this object's channel sources and the temporary
            // effect objects, so any source holding the clip loses it.
            foreach (AudioSource source in sources)
            {
                if (source.clip != null && source.clip.name == audioClipName)
                {
                    source.clip = null;
                }
            }
        }
    }
    #endregion

    #region Play & stop sound
    /// <summary>
    /// Play audio in given channel.
    /// </summary>
    /// <param name="audioName"></param>
    /// <param name="channel"></param>
    /// <param name="loop"></param>
    public void PlayAudioInChannel(string audioName, SoundChannel channel, bool loop = false, float volume = 0f)
    {
        // A missing channel is created on demand, so callers may pass any SoundChannel value.
        if (audioClipTable.ContainsKey(audioName))
        {
            if (!channelAudioSource.ContainsKey(channel))
            {
                AddChannel(channel);
            }
            AudioSource source = channelAudioSource[channel];
            // Stopping a fade stops the source and restores the volume it had when that fade
            // began. This runs before the new clip and volume are set, so the fade can't keep
            // lowering or later reset the new sound. Finished fades on this source are stopped
            // again as well, which restores their starting volume once more.
            foreach (FadeOutAudioSourceCoroutine fadeOutCoroutine in fadeOutCoroutineList)
            {
                if (fadeOutCoroutine.TargetAudioSource == source)
                {
                    fadeOutCoroutine.Stop();
                }
            }

            source.clip = audioClipTable[audioName];
            source.loop = loop;
            // A volume of 0 or less keeps the source's current level. For example, PlayBGM called
            // without a volume reuses whatever level the music channel already had.
            if (volume > 0f)
            {
                source.volume = volume;
            }
            source.Play();
        }
        else
        {
            Debug.LogWarning("Audio clip '" + audioName + "' not found.");
        }
    }

    /// <summary>
    /// Play short audio clips.
    /// </summary>
    /// <param name="audioName"></param>
    /// <param name="position"></param>
    public void PlayAudio(string audioName, Vector3 position, float volume = 0f)
    {
        // While sound effects are off, effects are skipped rather than muted; effects already
        // playing carry on.
        if (isSoundEffectsOn)
        {
            if (audioClipTable.ContainsKey(audioName))
            {
                // Each call gets its own object and AudioSource, so effects overlap instead of
                // cutting each other off.
                GameObject effectObj = new GameObject("Sound effect");
                effectObj.transform.parent = transform;
                effectObj.transform.position = position;

                AudioSource source = effectObj.AddComponent<AudioSource>();
                // Linear rolloff, no Doppler pitch shift and a max distance of 32 × 12 = 384
                // units; every caller in this class passes Vector3.zero as the position.
                source.rolloffMode = AudioRolloffMode.Linear;
                source.dopplerLevel = 0f;
                source.maxDistance = 32f*12f;

                source.clip = audioClipTable[audioName];
                if (volume > 0f)
                {
                    source.volume = volume;
                }
                source.Play();
                // The object is destroyed after the clip's length in seconds. With volume 0, the
                // new source keeps its default volume of 1.
                Destroy(effectObj, source.clip.length);
            }
            else
            {
                Debug.LogWarning("Audio clip '" + audioName + "' not found.");
            }
        }
    }

    /// <summary>
    /// Mute the audio channel.
    /// </summary>
    /// <param name="channel"></param>
    /// <param name="isMute"></param>
    public void MuteChannel(SoundChannel channel, bool isMute)
    {
        if (channelAudioSource.ContainsKey(channel))
        {
            channelAudioSource[channel].mute = isMute;
        }
        else
        {
            Debug.LogWarning("Channel " + channel + " does not exist!!");
        }
    }

    /// <summary>
    /// Stop a specific audio channel.
    /// </summary>
    /// <param name="channel"></param>
    public void StopAudio(SoundChannel channel)
    {
        // For music, this also cancels any scheduled playlist step and clears currentBGM, so a
        // later PlayBGM with the same name starts again instead of being skipped.
        if (channelAudioSource.ContainsKey(channel))
        {
            AudioSource source = channelAudioSource[channel];
            source.Stop();

            if(channel == SoundChannel.BackgroundMusic){
                CancelInvoke("PlayNextBackgroundMusic");
                currentBGM = string.Empty;
            }
        }
        else
        {
            Debug.LogWarning("Channel " + channel + " does not exist!!");
        }
    }

    /// <summary>
    /// Fade out audio after a specific duration.
    /// </summary>
    /// <param name="channel"></param>
    /// <param name="duration"></param>
    public void FadeOutAudio(SoundChannel channel, float duration)
    {
        if (channelAudioSource.ContainsKey(channel))
        {
            AudioSource source = channelAudioSource[channel];

            // The fade records the source's volume now. For example, starting at 0.6 over 2
            // seconds, it is about 0.3 after 1 second, then the source stops and returns to 0.6.
            FadeOutAudioSourceCoroutine fadeOutCoroutine = new FadeOutAudioSourceCoroutine(source, duration);
            fadeOutCoroutineList.Add(fadeOutCoroutine);
            StartCoroutine(fadeOutCoroutine);
            
            // currentBGM is cleared at once rather than when the fade ends, so PlayBGM for the
            // same track during the fade restarts it and stops the fade.
            if(channel == SoundChannel.BackgroundMusic){
                CancelInvoke("PlayNextBackgroundMusic");
                currentBGM = string.Empty;
            }
        }
        else
        {
            Debug.LogWarning("Channel " + channel + " does not exist!!");
        }
    }
    #endregion

    #region Audio channel
    /// <summary>
    /// Create an AudioSource. Use parameter to apply desired channel.
    /// </summary>
    /// <param name="channel"></param>
    private void AddChannel(SoundChannel channel)
    {
        // After a source is added, both mute flags are applied again so the new channel follows
        // the current settings. In Awake the first call runs before ButtonClick exists, which is
        // why the mute methods check for their channel.
        if (!channelAudioSource.ContainsKey(channel))
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            channelAudioSource.Add(channel, source);

            MuteBackgroundMusic(!isBackgroundMusicOn);
            MuteSoundEffect(!isSoundEffectsOn);
        }
        else
        {
            Debug.LogWarning("Channel " + name + " already exist!!");
        }
    }
        
    /// <summary>
    /// Set up the audio volume in particular channel type.
    /// </summary>
    /// <param name="volumeLevel"></param>
    public float AudioVolume(SoundChannel channel, float volumeLevel)
    {
        // Returns the volume read back from the source, or 0 if the channel doesn't exist. The
        // level is not stored, and a later play with a volume above 0 overwrites it.
        if (channelAudioSource.ContainsKey(channel))
        {
            AudioSource s = channelAudioSource[channel];
            s.volume = volumeLevel;
            return s.volume;
        }
        return 0f;
    }

    /// <summary>
    /// Check if a channel is playing audio.
    /// </summary>
    /// <param name="channel"></param>
    public bool IsAudioPlaying(SoundChannel channel)
    {
        // False for a missing channel; a muted source that is still playing counts as playing.
        if (channelAudioSource.ContainsKey(channel))
        {
            AudioSource s = channelAudioSource[channel];
            if (s.isPlaying)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region SoundOption toggle
    /// <summary>
    /// Toggle the background music channel.
    /// </summary>
    /// <param name="isMute"></param>
    public void MuteBackgroundMusic(bool isMute)
    {
        // The flag is stored first so it holds even without a channel. The loop only reaches the
        // BackgroundMusic source when that channel exists, so MuteChannel's warning never fires
        // from here.
        this.isBackgroundMusicOn = !isMute;
        foreach(SoundChannel channel in channelAudioSource.Keys){
            if(channel == SoundChannel.BackgroundMusic)
                MuteChannel(channel, isMute);
        }
    }

    /// <summary>
    /// Toggle the button click sound channel.
    /// </summary>
    /// <param name="isMute"></param>
    public void MuteSoundEffect(bool isMute)
    {
        // Mutes only the ButtonClick channel; one-shot effects from PlayAudio are gated by the
        // flag instead.
        this.isSoundEffectsOn = !isMute;
        if(channelAudioSource.ContainsKey(SoundChannel.ButtonClick))
            MuteChannel(SoundChannel.ButtonClick, isMute);
    }

    /// <summary>
    /// Toggle all channels, used for app pause and resume.
    /// </summary>
    /// <param name="isMute"></param>
    public void MuteAllSound(bool isMute)
    {
        // Both flags are overwritten, so after MuteAllSound(false) music and effects are both on,
        // whatever was chosen before.
        MuteBackgroundMusic(isMute);
        MuteSoundEffect(isMute);
    }

    /// <summary>
    /// is background music on?
    /// </summary>
    /// <returns></returns>
    public bool GetIsBackgroundMusicOn()
    {
        return this.isBackgroundMusicOn;
    }

    /// <summary>
    /// is sound effects on?
    /// </summary>
    /// <returns></returns>
    public bool GetIsSoundEffectsOn()
    {
        return this.isSoundEffectsOn;
    }
    #endregion

    #region Background music
    /// <summary>
    /// Play background music.
    /// </summary>
    public void PlayBackgroundMusic()
    {
        // Throws ArgumentOutOfRangeException while the playlist is empty. The track plays once
        // without looping, and the next step is scheduled after the track's length.
        string audioName = backgroundMusicList[currentBackgroundMusicIndex];
        PlayAudioInChannel(audioName, SoundChannel.BackgroundMusic);
        
        Invoke("PlayNextBackgroundMusic", GetAudioLength(audioName));
    }

    /// <summary>
    /// Play next background music in list.
    /// </summary>
    void PlayNextBackgroundMusic()
    {
        // Wraps to the start. For example, with 3 tracks, index 2 becomes 3 and is reset to 0.
        currentBackgroundMusicIndex++;
        if (currentBackgroundMusicIndex >= backgroundMusicList.Count)
        {
            currentBackgroundMusicIndex = 0;
        }
        PlayBackgroundMusic();
    }

    /// <summary>
    /// Get length of audio clip.
    /// </summary>
    /// <param name="audioName"></param>
    /// <returns></returns>
    float GetAudioLength(string audioName)
    {
        // A missing clip gives 0 along with a warning.
        float audioLength = 0f;
        if (audioClipTable.ContainsKey(audioName))
        {
            audioLength = audioClipTable[audioName].length;
        }
        else
        {
            Debug.LogWarning("Audio clip '" + audioName + "' not found.");
        }

        return audioLength;
    }
    #endregion

    #region Custom methods - button click sound

    public void PlayMainButtonSound()
    {
        // Button clicks share one channel, so a new click cuts off the previous one; volume 1
        // overrides any level an earlier call left on that source.
        PlayAudioInChannel(SFX_MAIN_BUTTON, SoundChannel.ButtonClick, false, 1f);
    }

    public void PlaySideButtonSound()
    {
        PlayAudioInChannel(SFX_MAIN_BUTTON, SoundChannel.ButtonClick, false, 1f);
    }

    public void PlayCloseButtonSound()
    {
        PlayAudioInChannel(SFX_MAIN_BUTTON, SoundChannel.ButtonClick, false, 1f);
    }

    public void PlayStartGameButtonSound()
    {
        // Plays at 0.9, slightly below the other button sounds.
        PlayAudioInChannel(SFX_START_GAME_BUTTON, SoundChannel.ButtonClick, false, 0.9f);
    }

    public void PlayDialogueButtonSound()
    {
        PlayAudioInChannel(SFX_MAIN_BUTTON, SoundChannel.ButtonClick, false, 1f);
    }

    public void PlaySwappingButtonSound()
    {
        PlayAudioInChannel(SFX_SWAPPING_BUTTON, SoundChannel.ButtonClick, false, 1f);
    }
    #endregion

		#region Background music play
		public void PlayBGM(string BGMName, float volume = 0f)
		{
			// Asking for the track that is already current does nothing, so callers can repeat it
			// without restarting the music. A missing clip leaves currentBGM empty so a later call
			// can retry after loading, though PlayAudioInChannel only logs a warning this time.
			if (BGMName != currentBGM)
			{
				currentBGM = audioClipTable.ContainsKey(BGMName) ? BGMName : string.Empty;
				PlayAudioInChannel(BGMName, SoundChannel.BackgroundMusic, true, volume);
			}
		}
		public void PlayTitleMusic()
		{
			// Each track has its own level, passed on to the music channel's source.
			PlayBGM(BGM_TITLE, 0.7f);
		}
		public void PlayMainMusic()
		{
			PlayBGM(BGM_MAIN, 0.5f);
		}
		public void PlayStoreMusic()
		{
			PlayBGM(BGM_STORE, 0.6f);
		}
		public void PlayBattleMusic()
		{
			PlayBGM(BGM_BATTLE, 0.65f);
		}
    public void PlayWinMusic()
    {
      PlayBGM(BGM_WIN, 0.7f);
    }
    public void PlayLoseMusic()
    {
      PlayBGM(BGM_LOSE, 0.65f);
    }
    #endregion

    #region SFX Play
    /// <summary>
    /// These effect wrappers all play at the origin with the new source's default volume and do
    /// nothing while sound effects are off.
    /// </summary>
    public void PlayFeedSound()
    {
      PlayAudio(SFX_FEED, Vector3.zero);
    }
    public void PlayInsufficientFoodSound()
    {
      PlayAudio(SFX_INSUFFICIENT_FOOD, Vector3.zero);
    }
    public void PlayHitSound()
    {
        PlayAudio(SFX_ATTACK, Vector3.zero);
    }
    public void PlayHealSound()
    {
        PlayAudio(SFX_HEAL, Vector3.zero);
    }
    public void PlayCoinSound()
    {
      PlayAudio(SFX_COIN, Vector3.zero);
    }
    public void PlayDiamondSound()
    {
      PlayAudio(SFX_DIAMOND, Vector3.zero);
    }
    public void PlayItemSound()
    {
      PlayAudio(SFX_ITEM, Vector3.zero);
    }
    public void PlayMonDieSound()
    {
      PlayAudio(SFX_MONDIE, Vector3.zero);
    }
    public void PlayBossDieSound()
    {
      PlayAudio(SFX_BOSSDIE, Vector3.zero);
    }
    public void PlayGachaponTriggerSound()
    {
      PlayAudio(SFX_GACHAPON_TRIGGER, Vector3.zero);
    }
		public void PlaySkillFireSound()
		{
			PlayAudio(SFX_SKILL_FIRE, Vector3.zero);
		}
		public void PlaySkillAirSound()
		{
			PlayAudio(SFX_SKILL_AIR, Vector3.zero);
		}
		public void PlaySkillEarthSound()
		{
			PlayAudio(SFX_SKILL_EARTH, Vector3.zero);
		}
    public void PlaySkillWaterSound()
    {
      PlayAudio(SFX_SKILL_WATER, Vector3.zero);
    }
    public void PlaySkillLightningSound()
    {
      PlayAudio(SFX_SKILL_LIGHTNING, Vector3.zero);
    }
    public void PlaySkillMagmaSound()
    {
      PlayAudio(SFX_SKILL_MAGMA, Vector3.zero);
    }
    public void PlaySkillGrassSound()
    {
      PlayAudio(SFX_SKILL_GRASS, Vector3.zero);
    }
    public void PlaySkillIceSound()
    {
      PlayAudio(SFX_SKILL_ICE, Vector3.zero);
    }
    public void PlaySkillDarkSound()
    {
      PlayAudio(SFX_SKILL_DARK, Vector3.zero);
    }
    public void PlaySkillNeutralSound()
    {
      PlayAudio(SFX_SKILL_NEUTRAL, Vector3.zero);
    }
    public void PlayEvolveSound(){
        PlayAudio(SFX_EVOLVE, Vector3.zero);
    }
    public void PlayLevelUpSound(){
        PlayAudio(SFX_LEVEL_UP, Vector3.zero);
    }
    #endregion

    #endregion

    #region Custom classes
    /// <summary>
    /// A hand-written coroutine: StartCoroutine calls MoveNext once per frame while it returns
    /// true, and a null Current means wait one frame. The volume goes linearly from its starting
    /// level to 0 over the duration, then Stop ends playback and puts the starting volume back.
    /// Reset does nothing, so each instance runs only once.
    /// </summary>
    public class FadeOutAudioSourceCoroutine : IEnumerator
    {
        AudioSource targetAudioSource;
        float fadeOutDuration;
        float t = 0;
        float initialVolume;

        public FadeOutAudioSourceCoroutine (AudioSource audioSource, float duration)
        {
            targetAudioSource = audioSource;
            fadeOutDuration = duration;
            // Captured at construction, so Stop restores this level even if the volume changed in
            // between.
            initialVolume = audioSource.volume;
        }

        public AudioSource TargetAudioSource 
        {
            get { return targetAudioSource;  }
        }

        private bool isRunning = true;

        #region IEnumerator implementation

        /// <summary>
        /// t advances after the volume is set, so the first frame uses t = 0 and keeps full volume;
        /// a duration of 0 or less stops on the first call.
        /// </summary>
        public bool MoveNext ()
        {
            if (isRunning)
            {
                if (t < fadeOutDuration)
                {
                    targetAudioSource.volume = (Mathf.Lerp(initialVolume, 0, t / fadeOutDuration));
                    t += Time.deltaTime;
                    return true;
                }
                else
                {
                    Stop();
                    return false;
                }
            }
            return false;
        }
        
        public void Reset (){}
        
        public object Current {
            get {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// PlayAudioInChannel also calls this from outside. It stops the source and restores the
        /// volume even if the fade has already finished, and every later MoveNext returns false.
        /// </summary>
        public void Stop()
        {
            targetAudioSource.Stop();
            targetAudioSource.volume = initialVolume;
            isRunning = false;
        }
    }
    #endregion

}
