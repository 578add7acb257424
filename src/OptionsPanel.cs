/*
 * Runs the options menu, tying its sliders, dropdowns and toggles to the audio mixer, screen mode,
 * resolution, language and bloom effect. Awake attaches the handlers before restoring values.
 * Volume sliders take their value from PlayerPrefs, or else from the mixer's current level.
 * Because the handlers are already attached, changing a restored value runs them and applies it.
 * Most handlers write their setting to PlayerPrefs and flush through Save. SetResolution and
 * ChangeLanguage are public entry points that push a saved or detected choice into the dropdowns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.Linq;
using UnityEngine.PostProcessing;
using Alchemy;

public class OptionsPanel : MonoBehaviour
{
    [SerializeField] private Button mainMenuButton;
    [SerializeField] private Button deleteSaveGameButton;
    [SerializeField] private Button keyBindingsButton;

    [SerializeField] private Slider masterSlider;
    [SerializeField] private Slider musicSlider;
    [SerializeField] private Slider sfxSlider;
    

    [SerializeField] private AudioMixer mixer;

    [SerializeField] private Dropdown resolutionDrop;
    [SerializeField] private Dropdown languageDrop;
    [SerializeField] private Toggle windowToggle;
    [SerializeField] private Toggle bloomToggle;

    /// <summary>
    /// Dropdown option index to width and height. Keys run 0 to 11 without gaps, and SetResolution
    /// relies on this when it loops from 0 to Count.
    /// </summary>
    private Dictionary<int, Vector2> resolutionDict = new Dictionary<int, Vector2>()
        { { 0 , new Vector2(1024, 768) }, { 1, new Vector2(1152, 864) },
          { 2 , new Vector2(1280, 720) }, { 3, new Vector2(1280, 800) }, 
          {4, new Vector2(1280, 960)},
          { 5 , new Vector2(1360, 768) }, { 6, new Vector2(1366, 768) }, 
          {7, new Vector2(1400, 1050)},
          { 8 , new Vector2(1440, 900) }, { 9, new Vector2(1600, 900) }, 
          {10, new Vector2(1680, 1050)},
          { 11 , new Vector2(1920, 1080) }};
    

    private void Awake()
    {

        // Set buttons
        mainMenuButton.onClick.AddListener(() =>
        { UIManager.SetPanel(Panel.MainMenu);});
        // Runs after the panel switch above, because listeners run in the order they were added.
        mainMenuButton.onClick.AddListener(Save);
        // Key bindings button
        keyBindingsButton.onClick.AddListener
            (() => { UIManager.SetPanel(Panel.KeyBindings); });
        deleteSaveGameButton.onClick.AddListener(DeleteSaveGameRequest);

        masterSlider.onValueChanged.AddListener(OnMasterValueChanged);
        musicSlider.onValueChanged.AddListener(OnMusicVolumeChange);
        sfxSlider.onValueChanged.AddListener(OnSFXValueChanged);

        resolutionDrop.onValueChanged.AddListener(OnResolutionChanged);
       
        languageDrop.onValueChanged.AddListener(OnLanguageChanged);
        
        windowToggle.onValueChanged.AddListener(OnWindowChanged);
        
        bloomToggle.onValueChanged.AddListener(OnBloomChanged);
        // Volumes
        if (PlayerPrefs.HasKey("masterVol"))
        {
            masterSlider.value = PlayerPrefs.GetFloat("masterVol");
        }
        else
        {
            float val = 0;
            mixer.GetFloat("masterVol", out val);
            masterSlider.value = val;
        }
        if (PlayerPrefs.HasKey("musicVol"))
        {
            musicSlider.value = PlayerPrefs.GetFloat("musicVol");
        }
        else
        {
            float val = 0;
            mixer.GetFloat("musicVol", out val);
            musicSlider.value = val;
        }
        if (PlayerPrefs.HasKey("sfxVol"))
        {
            sfxSlider.value = PlayerPrefs.GetFloat("sfxVol");
        }
        else
        {
            float val = 0;
            mixer.GetFloat("sfxVol", out val);
            sfxSlider.value = val;
        }
        // Post process
        if (PlayerPrefs.HasKey("bloom"))
        {
            // Stored as 1 for on and 0 for off. Without a saved value, the toggle keeps its
            // serialized state.
            bloomToggle.isOn = PlayerPrefs.GetInt("bloom") == 1;
        }
    }
    public void ChangeLanguage()
    {
        languageDrop.value = Settings.language;
        // Calls the listener directly as well, because a dropdown only raises onValueChanged on a
        // change. OnLanguageChanged therefore runs even when the index is already shown.
        languageDrop.onValueChanged.Invoke(Settings.language);
    }
    private void OnEnable()
    {
        StartCoroutine(Enable());
    }
    private IEnumerator Enable()
    {
        yield return new WaitForEndOfFrame();
        mainMenuButton.Select();
    }
    #region Audio
    private void OnMasterValueChanged(float val)
    {
        mixer.SetFloat("masterVol", val);
    }    
    private void OnMusicVolumeChange(float val)
    {
        mixer.SetFloat("musicVol", val);
    }    
    private void OnSFXValueChanged(float val)
    {
        mixer.SetFloat("sfxVol", val);
    }
    #endregion

    #region Video
    private void OnResolutionChanged(int index)
    {
        // Keeps the monitor's current refresh rate. Contains compares the whole Resolution, so the
        // chosen size must be listed at that rate.
        Resolution reso = new Resolution
        {
            width = Mathf.RoundToInt(resolutionDict[index].x),
            height = Mathf.RoundToInt(resolutionDict[index].y),
            refreshRate = Screen.currentResolution.refreshRate
        };
        Debug.Log("Setting resolution");
        if (PlayerPrefs.HasKey("windowMode"))
        {
            // Changing isOn here can raise OnWindowChanged(bool) at the current size before the
            // chosen size is applied below.
            windowToggle.isOn = PlayerPrefs.GetInt("windowMode") == 1;
        }
        if (Screen.resolutions.Contains(reso))
        {
            OnWindowChanged(windowToggle.isOn, reso.width, reso.height);
            // The index is saved only when the monitor supports the size, so an unsupported choice
            // is not restored next time.
            PlayerPrefs.SetInt("resIdex", index);
            Save();

        }
        else
            Debug.LogWarning("Your monitor does not support this resolution!");

        // Raised whether or not the resolution was applied.
        GameManager.Instance.resolutionChanged.Invoke();
        
    }

    private void OnLanguageChanged(int index)
    {
        switch (index)
        {
            case 0:
                Localizer.Instance.ChangeLanguage("En");
                break;
            case 1:
                Localizer.Instance.ChangeLanguage("Ru");
                break;
            case 2:
                Localizer.Instance.ChangeLanguage("Tr");
                break;
            default:
                // Any index other than 0 to 2 returns before saving, so Settings.language and the
                // stored preference stay as they were.
                Debug.LogError("Cannot set language with index " + index);
                return;
        }
        Settings.language = index;
        PlayerPrefs.SetInt("Language", Settings.language);
        PlayerPrefs.Save();
    }

    private void OnBloomChanged(bool val)
    {
        // Bloom is switched by enabling or disabling the main camera's PostProcessingBehaviour.
        Camera.main.GetComponent<PostProcessingBehaviour>().enabled = val;
        PlayerPrefs.SetInt("bloom", val ? 1 : 0);
        Save();
    }
    /// <summary>
    /// The toggle value means windowed, so fullscreen is passed as !val. A negative width or height
    /// keeps the monitor's current size. For example, OnWindowChanged(true) calls SetResolution
    /// with the current width and height and fullscreen false.
    /// </summary>
    private void OnWindowChanged(bool val, int width=-1, int height=-1)
    {
        if (width < 0 || height < 0)
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, !val);
        else
            Screen.SetResolution(width, height, !val);
        PlayerPrefs.SetInt("windowMode", val ? 1 : 0);
        Save();
    }
    /// <summary>
    /// Single-argument overload whose signature matches the Toggle's onValueChanged listener.
    /// </summary>
    private void OnWindowChanged(bool val)
    {
        OnWindowChanged(val, -1, -1);
    }

    public void SetResolution()
    {
        if (PlayerPrefs.HasKey("resIdex"))
        {
            // Setting the dropdown value raises OnResolutionChanged when the index differs from
            // the shown one, which applies the saved size.
            resolutionDrop.value = PlayerPrefs.GetInt("resIdex");
            Debug.Log("Resolution is set from PlayerPrefs to " + resolutionDict[resolutionDrop.value]);
        }
        else
        {
            bool wasSet = false;
            // The last entry of Screen.resolutions is taken as the largest mode. If it is
            // 1920x1080, for example, the loop stops at index 11.
            Resolution max = Screen.resolutions[Screen.resolutions.Length - 1];
            for (int i = 0; i < resolutionDict.Count; i++)
            {
                Vector2 current = resolutionDict[i];
                if (max.width == current.x && max.height == current.y)
                {
                    resolutionDrop.value = i;
                    Debug.Log("Resolution is set to " + resolutionDict[i]);
                    wasSet = true;
                    break;
                }
            }
            if (!wasSet)
            {
                Debug.LogError("Your current resolution " + max +
                " is not supported! Setting to 1024x768. You can change the resolution from options menu.");

                // The dropdown raises no change event if 0 is already selected, so in that case no
                // resolution is applied here.
                resolutionDrop.value = 0;
            }
        }
    }

    #endregion
    /// <summary>
    /// Writes the volumes and flushes all PlayerPrefs, including the values other handlers set just
    /// before calling it.
    /// </summary>
    private void Save()
    {
        
        PlayerPrefs.SetFloat("masterVol", masterSlider.value);
        PlayerPrefs.SetFloat("musicVol", musicSlider.value);
        PlayerPrefs.SetFloat("sfxVol", sfxSlider.value);

        PlayerPrefs.Save();
    }
    private void DeleteSaveGameRequest()
    {
        // Deleting the save needs confirmation: the first callback runs DeleteSaveGame and the
        // second does nothing.
        Alchemy.Singleton<ModalPanel>.Instance.
            Register(new Message(Localizer.Instance.Get("delete save", "-"),
            () =>
            {
                DeleteSaveGame();
            }, () =>
            {
            }
            , null, null, null));
    }

    private void DeleteSaveGame()
    {
        GameManager.Instance.ClearSave();
    }

    private void Update()
    {
        // Whenever nothing is selected, focus returns to the main menu button at the end of the
        // frame.
        if (!UIManager.Instance.sys.currentSelectedGameObject)
        {
            StartCoroutine(Enable());
        }
    }

}
