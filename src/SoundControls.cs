/*
 * Central sound hub holding the music source, the volume sliders and the NGUI sound players, with
 * one method per game sound. Music and effect volumes persist in PlayerPrefs, and Awake reapplies
 * them, which also sets the static IsMusicOn and IsSoundFxOn flags. Every effect method checks
 * IsSoundFxOn first. Methods backed by a clip array copy a random clip into their UIPlaySound
 * before playing it. Other code reaches the component through the static Instance, which finds one
 * in the scene or creates one.
 */
using UnityEngine;

sealed class SoundControls : MonoBehaviour {
    #region Private Variables

    /// <summary>
    /// Cached result of the Instance lookup.
    /// </summary>
    static SoundControls instance;

    [SerializeField]
    private GameStateManager gameStateMan;
    [SerializeField]
    private AudioSource music;
    [SerializeField]
    private UISlider musicSlider;
    [SerializeField]
    private UISlider soundFxSlider;
    [SerializeField]
    private UIPlaySound carChangeSound;
    [SerializeField]
    private UIPlaySound notEnoughCoinSound;
    [SerializeField]
    private UIPlaySound obstacleSlowdownSound;
    /// <summary>
    /// Each clip array pairs with the UIPlaySound declared just before it. Each array needs at
    /// least one clip, since an empty array makes random index 0 out of range.
    /// </summary>
    [SerializeField]
    private AudioClip[] obstacleSlowdown;
    [SerializeField]
    private UIPlaySound passengerSavingDialog;
    [SerializeField]
    private AudioClip[] passengerSavingDialogs;
    [SerializeField]
    private UIPlaySound passengerThrow;
    [SerializeField]
    private AudioClip[] passengerThrows;
    [SerializeField]
    private UIPlaySound pickupComing;
    [SerializeField]
    private UIPlaySound helicopterComing;
    [SerializeField]
    private AudioClip[] helicopterComings;
    /// <summary>
    /// Plain AudioSources, played directly. SetSoundFxVolumeTo does not change their volume, but
    /// IsSoundFxOn still decides whether they play.
    /// </summary>
    [SerializeField]
    private AudioSource nitroInUse;
    [SerializeField]
    private AudioSource oilEffect;
    [SerializeField]
    private UIPlaySound obstacleCrashSound;
    [SerializeField]
    private AudioClip[] obstacleCrash;
    [SerializeField]
    private UIPlaySound randomAmbianceSound;
    [SerializeField]
    private AudioClip[] ambianceSounds;
    [SerializeField]
    private UIPlaySound motorWork;
    [SerializeField]
    private UIPlaySound nitroPickup;
    [SerializeField]
    private UIPlaySound magnetPickup;
    [SerializeField]
    private UIPlaySound doubleCoinPickup;
    [SerializeField]
    private UIPlaySound shieldPickup;
    [SerializeField]
    private AudioSource collectCoin;
    [SerializeField]
    private UIPlaySound trafficOfficeSound;
    [SerializeField]
    private AudioClip[] trafficOfficeSounds;
    [SerializeField]
    private AudioSource helicopterLoop;
    #endregion

    #region Public Variables

    /// <summary>
    /// Searches the scene only while the cache is null and creates a new GameObject as a last
    /// resort. A component added that way has none of its inspector fields assigned. Unity's null
    /// check treats a destroyed instance as null, so a destroyed one gets replaced.
    /// </summary>
    internal static SoundControls Instance {
        get {
            if (instance == null)  {
                instance = FindObjectOfType(typeof(SoundControls)) as SoundControls;

                if (instance == null) {
                    GameObject ob = new GameObject("SoundControls");
                    instance = ob.AddComponent<SoundControls>();
                }
            }
            return instance;
        }
    }

    internal GameStateManager GameStateMan {
        get {
            return gameStateMan;
        }
        set {
            gameStateMan = value;
        }
    }
    internal AudioSource Music {
        get {
            return music;
        }
        set {
            music = value;
        }
    }
    internal UISlider MusicSlider {
        get {
            return musicSlider;
        }
        set {
            musicSlider = value;
        }
    }
    internal UISlider SoundFxSlider {
        get {
            return soundFxSlider;
        }
        set {
            soundFxSlider = value;
        }
    }
    internal UIPlaySound CarChangeSound {
        get {
            return carChangeSound;
        }
        set {
            carChangeSound = value;
        }
    }
    internal UIPlaySound NotEnoughCoinSound {
        get {
            return notEnoughCoinSound;
        }
        set {
            notEnoughCoinSound = value;
        }
    }
    internal UIPlaySound ObstacleSlowdownSound {
        get {
            return obstacleSlowdownSound;
        }
        set {
            obstacleSlowdownSound = value;
        }
    }
    internal AudioClip[] ObstacleSlowdown {
        get {
            return obstacleSlowdown;
        }
        set {
            obstacleSlowdown = value;
        }
    }
    internal UIPlaySound PassengerSavingDialog {
        get {
            return passengerSavingDialog;
        }
        set {
            passengerSavingDialog = value;
        }
    }
    internal AudioClip[] PassengerSavingDialogs {
        get {
            return passengerSavingDialogs;
        }
        set {
            passengerSavingDialogs = value;
        }
    }
    internal UIPlaySound PassengerThrow {
        get {
            return passengerThrow;
        }
        set {
            passengerThrow = value;
        }
    }
    internal AudioClip[] PassengerThrows {
        get {
            return passengerThrows;
        }
        set {
            passengerThrows = value;
        }
    }
    internal UIPlaySound PickupComing {
        get {
            return pickupComing;
        }
        set {
            pickupComing = value;
        }
    }
    internal UIPlaySound HelicopterComing {
        get {
            return helicopterComing;
        }
        set {
            helicopterComing = value;
        }
    }
    internal AudioClip[] HelicopterComings {
        get {
            return helicopterComings;
        }
        set {
            helicopterComings = value;
        }
    }
    internal AudioSource NitroInUse {
        get {
            return nitroInUse;
        }
        set {
            nitroInUse = value;
        }
    }
    internal AudioSource OilEffect {
        get {
            return oilEffect;
        }
        set {
            oilEffect = value;
        }
    }
    internal UIPlaySound ObstacleCrashSound {
        get {
            return obstacleCrashSound;
        }
        set {
            obstacleCrashSound = value;
        }
    }
    internal AudioClip[] ObstacleCrash {
        get {
            return obstacleCrash;
        }
        set {
            obstacleCrash = value;
        }
    }
    internal UIPlaySound RandomAmbianceSound {
        get {
            return randomAmbianceSound;
        }
        set {
            randomAmbianceSound = value;
        }
    }
    internal AudioClip[] AmbianceSounds {
        get {
            return ambianceSounds;
        }
        set {
            ambianceSounds = value;
        }
    }
    internal UIPlaySound MotorWork {
        get {
            return motorWork;
        }
        set {
            motorWork = value;
        }
    }
    internal UIPlaySound NitroPickup {
        get {
            return nitroPickup;
        }
        set {
            nitroPickup = value;
        }
    }
    internal UIPlaySound MagnetPickup {
        get {
            return magnetPickup;
        }
        set {
            magnetPickup = value;
        }
    }
    internal UIPlaySound DoubleCoinPickup {
        get {
            return doubleCoinPickup;
        }
        set {
            doubleCoinPickup = value;
        }
    }
    internal UIPlaySound ShieldPickup {
        get {
            return shieldPickup;
        }
        set {
            shieldPickup = value;
        }
    }
    internal AudioSource CollectCoin {
        get {
            return collectCoin;
        }
        set {
            collectCoin = value;
        }
    }
    internal UIPlaySound TrafficOfficeSound {
        get {
            return trafficOfficeSound;
        }
        set {
            trafficOfficeSound = value;
        }
    }
    internal AudioClip[] TrafficOfficeSounds {
        get {
            return trafficOfficeSounds;
        }
        set {
            trafficOfficeSounds = value;
        }
    }
    internal AudioSource HelicopterLoop {
        get {
            return helicopterLoop;
        }
        set {
            helicopterLoop = value;
        }
    }
    /// <summary>
    /// Read and written straight through PlayerPrefs, defaulting to 1 (full volume) when nothing is
    /// stored. Setting it does not change playback; SetMusicVolumeTo does.
    /// </summary>
    internal float MusicVolume {
        get {
            return (PlayerPrefs.GetFloat("MusicVolume", 1f));
        }
        set {
            PlayerPrefs.SetFloat("MusicVolume", value);
        }
    }
    /// <summary>
    /// Same PlayerPrefs pattern as MusicVolume, under its own key.
    /// </summary>
    internal float SoundFxVolume {
        get {
            return (PlayerPrefs.GetFloat("SoundFxVolume", 1f));
        }
        set {
            PlayerPrefs.SetFloat("SoundFxVolume", value);
        }
    }

    /// <summary>
    /// Static, so both start false and stay false until some instance runs Initialize. Until then
    /// every effect method does nothing.
    /// </summary>
    internal static bool IsSoundFxOn { get; set; }
    internal static bool IsMusicOn { get; set; }
    #endregion

    #region MonoBehaviour Methods

    /// <summary>
    /// Applies the saved volumes as soon as the component loads.
    /// </summary>
    private void Awake() {
        Initialize();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Passes the stored values back through the setters so the music source, NGUI volume, sliders
    /// and on/off flags all match PlayerPrefs.
    /// </summary>
    private void Initialize() {
        SetMusicVolumeTo(MusicVolume);
        SetSoundFxVolumeTo(SoundFxVolume);
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Picks any index from 0 to Length - 1 (int Random.Range excludes the max) and swaps that clip
    /// into the shared player before playing.
    /// </summary>
    internal void PlayRandomAmbianceSound() {
        if (IsSoundFxOn) {
            int rand = Random.Range(0, AmbianceSounds.Length);
            RandomAmbianceSound.audioClip = AmbianceSounds[rand];
            RandomAmbianceSound.Play();
        }
    }
    /// <summary>
    /// CancelInvoke with no arguments cancels every pending Invoke or InvokeRepeating on this
    /// component. It does not stop a clip that is already playing.
    /// </summary>
    internal void StopAmbianceSound() {
        CancelInvoke();
    }
    /// <summary>
    /// Saves the value, applies it to the music source and to the slider if one is assigned, and
    /// turns music off at 0 or below. For example, 0.5 leaves IsMusicOn true and 0 makes it false.
    /// </summary>
    internal void SetMusicVolumeTo(float value) {
        MusicVolume = value;
        Music.volume = MusicVolume;
        if (MusicSlider != null) MusicSlider.value = value;
        IsMusicOn = value > 0f;
    }
    /// <summary>
    /// NGUITools.soundVolume is the volume NGUI's sound helpers play at. A value of 0 also turns
    /// IsSoundFxOn off, which makes every effect method skip playing.
    /// </summary>
    internal void SetSoundFxVolumeTo(float value) {
        SoundFxVolume = value;
        NGUITools.soundVolume = value;
        if (SoundFxSlider != null) SoundFxSlider.value = value;
        IsSoundFxOn = value > 0f;
    }
    internal void PlayCarChangeSound() {
        if (IsSoundFxOn)
            CarChangeSound.Play();
    }
    /// <summary>
    /// Same random-clip pattern as the ambiance sound. The chosen clip stays assigned to the player
    /// until the next call.
    /// </summary>
    internal void PlayObstacleSlowdown() {
        if (IsSoundFxOn) {
            int rand = Random.Range(0, ObstacleSlowdown.Length);
            ObstacleSlowdownSound.audioClip = ObstacleSlowdown[rand];
            ObstacleSlowdownSound.Play();
        }
    }
    internal void PlayPassengerSaveDialogs() {
        if (IsSoundFxOn) {
            int rand = Random.Range(0, PassengerSavingDialogs.Length);
            PassengerSavingDialog.audioClip = PassengerSavingDialogs[rand];
            PassengerSavingDialog.Play();
        }
    }
    internal void PlayPassengerThrowSound() {
        if (IsSoundFxOn) {
            int rand = Random.Range(0, PassengerThrows.Length);
            PassengerThrow.audioClip = PassengerThrows[rand];
            PassengerThrow.Play();
        }
    }
    internal void HelicopterComingSound() {
        if (IsSoundFxOn) {
            int rand = Random.Range(0, HelicopterComings.Length);
            HelicopterComing.audioClip = HelicopterComings[rand];
            HelicopterComing.Play();
        }
    }
    internal void PlayObstacleCrash() {
        if (IsSoundFxOn) {
            int rand = Random.Range(0, ObstacleCrash.Length);
            ObstacleCrashSound.audioClip = ObstacleCrash[rand];
            ObstacleCrashSound.Play();
        }
    }
    internal void PlayTrafficOfficeSound() {
        if (IsSoundFxOn) {
            int rand = Random.Range(0, TrafficOfficeSounds.Length);
            TrafficOfficeSound.audioClip = TrafficOfficeSounds[rand];
            TrafficOfficeSound.Play();
        }
    }
    /// <summary>
    /// Single-clip effects play whatever clip is already set on their player.
    /// </summary>
    internal void PlayMotorWorkSound() {
        if (IsSoundFxOn)
            MotorWork.Play();
    }
    internal void PlayOilEffectSound() {
        if (IsSoundFxOn)
            OilEffect.Play();
    }
    internal void PlayPickupComingSound() {
        if (IsSoundFxOn)
            PickupComing.Play();
    }
    internal void PlayShieldPickup() {
        if (IsSoundFxOn)
            ShieldPickup.Play();
    }
    internal void PlayDoubleCoinPickup() {
        if (IsSoundFxOn)
            DoubleCoinPickup.Play();
    }
    internal void PlayMagnetPickup() {
        if (IsSoundFxOn)
            MagnetPickup.Play();
    }
    internal void PlayNitroPickup() {
        if (IsSoundFxOn)
            NitroPickup.Play();
    }
    /// <summary>
    /// AudioSource.Play restarts the clip from the beginning if it is already playing.
    /// </summary>
    internal void PlayNitroInUse() {
        if (IsSoundFxOn)
            NitroInUse.Play();
    }
    internal void PlayHelicopterLoop() {
        if (IsSoundFxOn)
            HelicopterLoop.Play();
    }
    #endregion
}
