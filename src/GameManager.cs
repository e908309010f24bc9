/*
 * Runs the game scene: a frozen intro, a looping soundtrack whose playback time drives fades of
 * the global "LightColor" shader value, and a timed frightened mode that tints the light blue and
 * swaps which track is heard. It also keeps lives, score and an FPS label. Scripts communicate
 * through static events that this component also subscribes to in OnEnable, so raising one reaches
 * its own handlers. SecondsRemaining and Score are static and shared by every instance.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public Color LightColor;
    /// <summary>
    /// Last color the music timeline targeted, kept even while frightened so DisableFrightening can
    /// restore it.
    /// </summary>
    private Color LastLightColor = Color.white;

    private bool ShouldLerpColor = true;
    private float smoothness = 0.05f;
    private Color lerpedColor = Color.white;

    private bool AreGhostsFrightened = false;

    public delegate void GhostFrightened();
    public static event GhostFrightened OnGhostsFrightened;

    private int MinSecondsRemaining = 9;
    public static int SecondsRemaining = 9;

    private bool IsPacManDead = false;

    public TextMeshProUGUI LivesText;
    private int Lives = 3;

    public AudioSource IntroMusic;
    public ParticleSystem GhostGateParticle;

    public AudioSource VictorySound;

    [SerializeField] private Text _fpsText;
    [SerializeField] private float _hudRefreshRate = 1f;

    private float _timer;

    public AudioSource MainMusic;
    public AudioSource FrightenedMusic;

    public AudioSource CookieSoundEffect;

    public static int Score;
    public TextMeshProUGUI ScoreText;
    public static TextMeshProUGUI ScoreTextStatic;

    private void Start()
    {
        // Lets the static AddScore reach the label; AddScore needs this to have run first.
        ScoreTextStatic = ScoreText;

        Application.targetFrameRate = 60;
        Shader.SetGlobalColor("LightColor", LightColor);
        StartCoroutine(StartIntro());
    }

    private IEnumerator StartIntro()
    {
        IntroMusic.Play();
        // Scale 0 freezes gameplay during the intro, so the wait must use real time or it would
        // never end.
        Time.timeScale = 0;
        yield return new WaitForSecondsRealtime(4f); //Delay special for the time scale
        Time.timeScale = 1;
        // Gate particles fire 1.5 s before the intro clip ends.
        yield return new WaitWhile(() => IntroMusic.time < (IntroMusic.clip.length - 1.5f));
        print("GATE");
        GhostGateParticle.Play();
        yield return new WaitWhile(() => IntroMusic.isPlaying);
        OnSpawnGhosts?.Invoke();
        StartGame();

        StartCoroutine(MusicEvents());
    }

    private IEnumerator MusicEvents()
    {
        // Both tracks play together and only their volumes pick which one is heard, so frightened
        // mode switches tracks in sync.
        MainMusic.Play();
        FrightenedMusic.Play();
        LerpToColor(LightColor, 1f);
        // Each wait keys off MainMusic's playback time, keeping color changes aligned with the
        // track.
        yield return new WaitWhile(() => MainMusic.time < 30f);
        LerpToColor(Color.yellow, 1.5f);
        yield return new WaitWhile(() => MainMusic.time < 33f);
        LerpToColor(Color.magenta, 1.5f);
        yield return new WaitWhile(() => MainMusic.time < 36.5f);
        LerpToColor(Color.green, 1.5f);
        yield return new WaitWhile(() => MainMusic.time < 39.5f);
        LerpToColor(Color.yellow, 1.5f);
        yield return new WaitWhile(() => MainMusic.time < 43f);
        LerpToColor(Color.magenta, 1.5f);
        yield return new WaitWhile(() => MainMusic.time < 46.5f);
        LerpToColor(Color.green, 1.5f);
        yield return new WaitWhile(() => MainMusic.time < 49.8f);
        LerpToColor(Color.yellow, 1.5f);
        yield return new WaitWhile(() => MainMusic.time < 53f);
        LerpToColor(Color.blue, 1.5f);
        yield return new WaitWhile(() => MainMusic.time < 56.5f);
        LerpToColor(Color.magenta, 1.5f);
        yield return new WaitWhile(() => MainMusic.time < 59.5f);
        LerpToColor(Color.green, 1.5f);
        yield return new WaitWhile(() => MainMusic.time < 63f);
        LerpToColor(Color.yellow, 1.5f);
        yield return new WaitWhile(() => MainMusic.time < 66.5f);
        LerpToColor(LightColor, 0.5f);
        yield return new WaitWhile(() => MainMusic.time < 68f);
        // Cycles six colors at 0.4 s each (2.4 s per cycle) until 94 s; the check runs once per
        // cycle, so it can overshoot by up to 2.4 s.
        while (MainMusic.time < 94f)
        {
            LerpToColor(Color.green, 0.1f);
            yield return new WaitForSeconds(0.4f);
            LerpToColor(Color.white, 0.1f);
            yield return new WaitForSeconds(0.4f);
            LerpToColor(Color.blue, 0.1f);
            yield return new WaitForSeconds(0.4f);
            LerpToColor(Color.white, 0.1f);
            yield return new WaitForSeconds(0.4f);
            LerpToColor(Color.yellow, 0.1f);
            yield return new WaitForSeconds(0.4f);
            LerpToColor(Color.white, 0.1f);

            yield return new WaitForSeconds(0.4f);
        }
        // Restarting itself calls Play again and reruns the whole color timeline.
        yield return new WaitWhile(() => MainMusic.isPlaying);
        StartCoroutine(MusicEvents());
    }

    public IEnumerator Victory()
    {
        VictorySound.Play();
        MainMusic.Pause();
        FrightenedMusic.Pause();
        yield return new WaitForSeconds(4);
        SceneManager.LoadScene("MainMenu", LoadSceneMode.Single);
    }

    private void Update()
    {
        // Uses unscaled time so the label still updates while timeScale is 0; it shows the last
        // frame's rate, e.g. a 0.02 s frame gives "FPS: 50".
        if (Time.unscaledTime > _timer)
        {
            int fps = (int)(1f / Time.unscaledDeltaTime);
            _fpsText.text = "FPS: " + fps;
            _timer = Time.unscaledTime + _hudRefreshRate;
        }
    }

    /// <summary>
    /// Records the target even when frightened, but starts a fade only when not frightened; the
    /// fade begins from the current global color.
    /// </summary>
    private void LerpToColor(Color ColorToLerp, float Duration)
    {
        LastLightColor = ColorToLerp;
        if (!AreGhostsFrightened) StartCoroutine(LerpColor(Shader.GetGlobalColor("LightColor"), ColorToLerp, Duration));
    }

    private IEnumerator LerpColor(Color CurrentColor, Color ColorToLerp, float Duration)
    {
        float progress = 0f;
        // E.g. Duration 1.5 gives an increment of about 0.033, so about 30 steps of 0.05 s,
        // roughly 1.5 s in total.
        float increment = smoothness / Duration;

        // Ends as soon as frightened mode starts, so the blue tint isn't overwritten.
        while (progress < 1f && !AreGhostsFrightened)
        {
            lerpedColor = Color.Lerp(CurrentColor, ColorToLerp, progress);
            Shader.SetGlobalColor("LightColor", lerpedColor);
            progress += increment;
            yield return new WaitForSeconds(smoothness);
        }
    }

    public delegate void GhostDisabledFrightened();
    public static event GhostDisabledFrightened OnGhostsDisabledFrightened;

    private void OnEnable()
    {
        OnGhostsFrightened += FrightenGhosts;
        OnGhostsDisabledFrightened += DisableFrightening;
        OnPacManDeath += PacManDied;
        OnRestartGame += StartGame;
    }

    private void OnDisable()
    {
        OnGhostsFrightened -= FrightenGhosts;
        OnGhostsDisabledFrightened -= DisableFrightening;
        OnPacManDeath -= PacManDied;
        OnRestartGame -= StartGame;
    }

    public void FrightenGhosts()
    {
        AreGhostsFrightened = true;
        CookieSoundEffect.Play();

        // A value at or above the minimum means no countdown is running, so one starts; otherwise
        // the running one is topped up, e.g. from 4 back to 9.
        if(SecondsRemaining >= MinSecondsRemaining)
        {
            Shader.SetGlobalColor("LightColor", Color.blue);
            MainMusic.volume = 0;
            FrightenedMusic.volume = 1;
            StartCoroutine(FrightenMode());
        }
        else
        {
            SecondsRemaining = MinSecondsRemaining; //Add the seconds
        }


    }

    private void DisableFrightening()
    {
        // Restores the timeline's color rather than leaving the blue tint.
        Shader.SetGlobalColor("LightColor", LastLightColor);
        AreGhostsFrightened = false;
        MainMusic.volume = 1;
        FrightenedMusic.volume = 0;
    }

    public delegate void PacManDeath();
    public static event PacManDeath OnPacManDeath;
    public void CallPacmanDeath() => OnPacManDeath?.Invoke();

    public static void AddScore(int ScoreToAdd)
    {
        Score += ScoreToAdd;
        ScoreTextStatic.text = Score.ToString();
    }

    public delegate void RestartGame();
    public static event RestartGame OnRestartGame;
    public void CallRestartGame() => OnRestartGame?.Invoke();

    public delegate void SpawnGhosts();
    public static event SpawnGhosts OnSpawnGhosts;
    /// <summary>
    /// Runs after the intro and on each restart; with 3 lives, the third death leaves 0 and the
    /// next restart loads the menu.
    /// </summary>
    private void StartGame()
    {
        FrightenedMusic.volume = 0;
        MainMusic.volume = 1;
        if (Lives <= 0)
        {
            SceneManager.LoadScene("MainMenu", LoadSceneMode.Single);
        }
    }

    private void PacManDied()
    {
        // Both tracks keep playing silently until StartGame restores the main track's volume.
        Lives--;
        LivesText.text = "x" + Lives;
        MainMusic.volume = 0;
        FrightenedMusic.volume = 0;
    }

    private IEnumerator FrightenMode()
    {
        // Top-ups from FrightenGhosts during the wait extend this loop.
        while (SecondsRemaining > 0)
        {
            yield return new WaitForSeconds(1);
            SecondsRemaining--;
        }

        // Reaches DisableFrightening through the event, then resets the counter so the next
        // FrightenGhosts call starts a fresh countdown.
        OnGhostsDisabledFrightened?.Invoke();
        SecondsRemaining = MinSecondsRemaining;
        StopCoroutine(FrightenMode());
    }

    public void EnableFrighten()
    {
        OnGhostsFrightened?.Invoke();
    }
}
