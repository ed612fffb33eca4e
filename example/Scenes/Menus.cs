/*
 * Builds the shared audio and UI objects for three moments. BuildManagers serves the loading
 * panel, Build serves the menu scene and BuildMission serves a mission's essentials. Build expects
 * the canvas to already hold a direct child named "MainMenu", and it ends by giving every UIButton
 * then under the canvas a click sound. Assets come from Resources: sounds under "Audio/", plus the
 * master mixer that both BuildManagers and the Music helper load from "Audio/MasterMixer".
 * Settings tabs, their pages and their help screens are matched by array index, so their name and
 * text arrays must stay the same length and in the same order.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using WelbeVel.Audio;
using WelbeVel.Audio.UI;
using WelbeVel.Effects;
using WelbeVel.InfoScreens.Impl;
using WelbeVel.Quality;
using WelbeVel.Quality.UI;
using WelbeVel.ShaderFx;
using WelbeVel.UI;

namespace Example
{
    /// <summary>
    /// The audio and quality managers (first scene); the settings, tutorial, help overlays, music and
    /// background of the menu scene; the mission's info and briefing (its title and description
    /// pages), music and analytics hooks of a mission's essentials.
    /// </summary>
    public static class Menus
    {
        public static void BuildManagers(Transform loadingPanel)
        {
            // The spinner turns about the z axis, the axis facing the screen.
            Ui.Image("Spinner", loadingPanel).gameObject.AddComponent<UIRotate>().speed = new Vector3(0, 0, -6);
            new GameObject("AudioManager").AddComponent<AudioManager>().MasterMixer = Resources.Load<AudioMixer>("Audio/MasterMixer");
            new GameObject("QualityManager").AddComponent<QualityManager>();
        }

        public static void Build(Transform canvas)
        {
            // The MainCamera tag is what lets Camera.main find this camera.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            // Toggle reaches help overlays through InfoScreenManager.Instance, so this manager
            // must exist before a Help button is pressed.
            new GameObject("InfoScreenManager").AddComponent<InfoScreenManager>();
            // Kept in a local so the Settings button can log its screen to this same facilitator.
            var analytics = new GameObject("Analytics").AddComponent<AnalyticsFacilitator>();
            Music("MenuMusic", null, new AudioData { Clip = Clip("Music/MenuTheme"), Loop = true });

            new GameObject("Background").AddComponent<WaveFx>().WaveMaterial = Resources.Load<Material>("Materials/Waves");
            var splash = Ui.Text("Splash", canvas, "WelbeVel");
            // The splash starts fully transparent, and EndColor is also clear, so the fade
            // finishes with the splash invisible again.
            splash.color = Color.clear;
            var fade = splash.gameObject.AddComponent<FadeInFadeOutImage>();
            fade.Graphics = new Graphic[] { splash };
            fade.EndColor = Color.clear;

            // Transform.Find with a plain name searches only direct children, so MainMenu must sit
            // directly under the canvas.
            var main = canvas.Find("MainMenu");
            Ui.Button<UIButton>("Settings", main, "Settings", () =>
            {
                MenuManager.Instance.OpenMenu("Settings");
                analytics.CreateScreen("Settings");
            });
            Ui.Button<UIButton>("Help", main, "Help", Toggle);
            var help = Ui.Panel("MainHelp", main).AddComponent<InfoOverlay>();
            help.Screen = Screen("HelpScreen", help.transform);
            help.AnalyticsScreenID = "Help Main Menu";
            Ui.Text("Text", help.Screen.transform, "Play picks a mission, Shop sells gold and cash.");
            BuildTutorial(canvas);

            BuildSettings(canvas);

            // Passing true includes inactive objects, so buttons on hidden menus get the sound
            // too. Buttons created after this loop get no listener, and calling Build again would
            // add a second one.
            foreach (var button in canvas.GetComponentsInChildren<UIButton>(true))
                button.onClick.AddListener(() => { AudioManager.Instance.PlayOneShot("Click", SoundType.UI); });
        }

        /// <summary>
        /// Shown over the menus once: three pages over a backdrop that holds the page number and
        /// the buttons, all hidden when the tutorial closes.
        /// </summary>
        static void BuildTutorial(Transform canvas)
        {
            var go = Ui.Panel("Tutorial", canvas);
            var tutorial = go.AddComponent<TutorialUI>();
            string[] pages = { "Steer with the paddles or the joystick.", "Fire at the enemy ships.", "Finish the mission objectives." };
            // The page count comes from the text array, so adding a string adds a page named
            // Page4, and so on, from i + 1.
            tutorial.Menus = new RectTransform[pages.Length];
            for (int i = 0; i < pages.Length; i++)
            {
                tutorial.Menus[i] = (RectTransform)Ui.Panel("Page" + (i + 1), go.transform).transform;
                Ui.Text("Text", tutorial.Menus[i], pages[i]);
            }
            // The backdrop is both the tutorial's only UIButton and the parent of its page label
            // and navigation buttons.
            var backdrop = Ui.Panel("Backdrop", go.transform).AddComponent<UIButton>();
            tutorial.UIButtons = new[] { backdrop };
            tutorial.PageExpressions = new[] { new PageExpressionInfo { PageExpression = "Tutorial {Current}/{Total}", PageText = Ui.Text("Page", backdrop.transform, "") } };
            tutorial.PreviousButton = Ui.Button<UIButton>("Previous", backdrop.transform, "Previous");
            tutorial.NextButton = Ui.Button<UIButton>("Next", backdrop.transform, "Next");
            tutorial.CancelButtons = new[] { Ui.Button<UIButton>("Close", backdrop.transform, "Close") };
        }

        /// <summary>
        /// Tabs for audio, quality and controls, and a help overlay of one page per tab.
        /// </summary>
        static void BuildSettings(Transform canvas)
        {
            var settings = Ui.Panel("Settings", canvas, false).transform;
            // playOnAwake is false so the source stays silent until something plays it; the
            // panel's opening sound comes from PlaySoundOnEnable.
            settings.gameObject.AddComponent<AudioSource>().playOnAwake = false;
            var open = settings.gameObject.AddComponent<PlaySoundOnEnable>();
            open.SoundType = SoundType.UI;
            open.AudioClips = new[] { Clip("UI/Open") };
            var tabs = settings.gameObject.AddComponent<UISwitchMenu>();
            tabs.PageExpressions = new[] { new PageExpressionInfo { PageExpression = "Settings: {CurrentName} ({Current}/{Total})", PageText = Ui.Text("Title", settings, "") } };
            // Index 0 is Audio, 1 is Quality and 2 is Controls; the component setup below and the
            // help texts rely on that order.
            string[] names = { "Audio", "Quality", "Controls" };
            tabs.UIButtons = new UIButton[names.Length];
            tabs.Menus = new RectTransform[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Each tab button is a Choice, named from the tab name, for example "AudioTab".
                tabs.UIButtons[i] = Choice(names[i] + "Tab", settings, names[i]);
                tabs.Menus[i] = (RectTransform)Ui.Panel(names[i], settings, false).transform;
            }

            var audio = tabs.Menus[0].gameObject.AddComponent<AudioSettingsUI>();
            // One slider per sound type, named from the enum value, for example "MasterVolume",
            // with a range of 0 to 1.
            var types = new[] { SoundType.Master, SoundType.Music, SoundType.FX, SoundType.UI };
            audio.AudioSliders = new AudioSettingsUI.AudioSlider[types.Length];
            for (int i = 0; i < types.Length; i++)
                audio.AudioSliders[i] = new AudioSettingsUI.AudioSlider { SoundType = types[i], Slider = Slider<Slider>(types[i] + "Volume", tabs.Menus[0], 1), AudioClip = Clip("UI/Preview") };

            var quality = tabs.Menus[1].gameObject.AddComponent<QualitySettingsUI>();
            // Both quality sliders top out at 3, so with the default minimum of 0 they span 0 to
            // 3.
            quality.AntiAliasingSilder = Slider<UISlider>("AntiAliasing", tabs.Menus[1], 3);
            quality.TextureQuality = Slider<UISlider>("TextureQuality", tabs.Menus[1], 3);
            quality.ButtonSound = Clip("UI/Click");

            var controls = tabs.Menus[2].gameObject.AddComponent<ControlsUI>();
            controls.PaddelsButton = Choice("Paddles", tabs.Menus[2], "Paddles");
            controls.JoystickButton = Choice("Joystick", tabs.Menus[2], "Joystick");
            controls.TiltButton = Choice("Tilt", tabs.Menus[2], "Tilt");
            controls.TouchButton = Choice("Touch", tabs.Menus[2], "Touch");
            controls.SensitivitySlider = Slider<Slider>("Sensitivity", tabs.Menus[2], 1);

            Ui.Button<UIButton>("Help", settings, "Help", Toggle);
            var help = Ui.Panel("SettingsHelp", settings).AddComponent<InfoOverlayMultipleScreens>();
            help.OverlayScreen = Screen("HelpOverlay", help.transform);
            // One help screen per tab; texts is indexed over names.Length, so it needs at least as
            // many entries as names.
            help.Screens = new InfoScreen[names.Length];
            string[] texts = { "Sliders set each sound's volume.", "Anti-aliasing smooths edges; texture sets detail.", "Pick how to steer and turn the camera." };
            for (int i = 0; i < names.Length; i++)
            {
                help.Screens[i] = Screen(names[i] + "Help", help.OverlayScreen.transform);
                Ui.Text("Text", help.Screens[i].transform, texts[i]);
            }
            // The overlay's own Prev and Next methods step through its screens.
            Ui.Button<UIButton>("Previous", help.OverlayScreen.transform, "Previous", help.Prev);
            Ui.Button<UIButton>("Next", help.OverlayScreen.transform, "Next", help.Next);
            // Back opens MainMenu by name instead of closing Settings.
            Ui.Button<UIButton>("Back", settings, "Back", () => { MenuManager.Instance.OpenMenu("MainMenu"); });
        }

        /// <summary>
        /// Battle music after the mission's scenes load, the victory or defeat tune by sound id at
        /// its end, and the mission's analytics events.
        /// </summary>
        public static void BuildMission(Transform essentials)
        {
            var horn = new GameObject("Horn").AddComponent<PlayOnAwake>();
            // Passing false keeps the horn's local position when it is parented under the
            // essentials.
            horn.transform.SetParent(essentials, false);
            horn.Clip = Clip("FX/Horn");
            horn.Type = SoundType.FX;
            var info = Ui.Panel("MissionInfo", essentials).AddComponent<MissionInfoUI>();
            info.Reward = Ui.Text("Reward", info.transform, "");
            info.Reward.gameObject.SetActive(false);
            var briefing = Ui.Panel("Briefing", essentials).AddComponent<UIPageSequence>();
            // The Title and Description texts are both MissionInfoUI's fields and the briefing's
            // two pages.
            info.Title = Ui.Text("Page1", briefing.transform, "");
            info.Description = Ui.Text("Page2", briefing.transform, "");
            briefing.Pages = new[] { info.Title.gameObject, info.Description.gameObject };
            foreach (GameObject page in briefing.Pages)
                Ui.Button<UIButton>("Next", page.transform, "Next", briefing.Next);
            // Skip appears only on the first page and jumps to index Length - 1, which is 1 for
            // these two pages.
            Ui.Button<UIButton>("Skip", briefing.Pages[0].transform, "Skip", () => { briefing.SkipTo(briefing.Pages.Length - 1); });

            var go = new GameObject("MissionAnalytics");
            go.transform.SetParent(essentials, false);
            var analytics = go.AddComponent<AnalyticsFacilitator>();
            var powerUps = go.AddComponent<PowerUpsEvent>();
            // The event is created before the listener is added, because AddListener needs an
            // existing event object.
            powerUps.OnUse = new PowerUpsEvent.SpecialUnityEvent();
            powerUps.OnUse.AddListener(analytics.OnPowerUpEvent);
            // The playlist runs in order: the intro, then the main battle clip with EndFrame set
            // to 2, then a looping clip.
            Music("BattleMusic", essentials,
                new AudioData { Clip = Clip("Music/BattleIntro") },
                new AudioData { Clip = Clip("Music/Battle"), EndFrame = 2f },
                new AudioData { Clip = Clip("Music/BattleLoop"), Loop = true });
            var begin = go.AddComponent<MissionStatusEvent>();
            // Each end or start event is created here before its listeners are attached.
            begin.OnStart = new UnityEngine.Events.UnityEvent();
            begin.OnStart.AddListener(analytics.SendMissionPlayEvent);
            begin.OnStart.AddListener(analytics.SendCurrentScenes);
            var end = go.AddComponent<MissionEndStatusEvent>();
            end.OnVictory = new UnityEngine.Events.UnityEvent();
            end.OnDefeat = new UnityEngine.Events.UnityEvent();
            end.OnAbort = new UnityEngine.Events.UnityEvent();
            end.OnVictory.AddListener(analytics.SendVictoryEvent);
            end.OnVictory.AddListener(() => { AudioManager.Instance.PlayMusic("Victory"); });
            end.OnDefeat.AddListener(analytics.SendDeathEvent);
            end.OnDefeat.AddListener(() => { AudioManager.Instance.PlayMusic("Defeat"); });
            end.OnAbort.AddListener(analytics.SendAbortEvent);
        }

        /// <summary>
        /// Shared by both Help buttons, which toggle through the manager rather than through a
        /// specific overlay.
        /// </summary>
        static void Toggle()
        {
            InfoScreenManager.Instance.Toggle();
        }

        static void Music(string name, Transform parent, params AudioData[] playList)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            var source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;
            // Takes the first mixer group matching "Music"; indexing [0] throws if the mixer has
            // no such group.
            source.outputAudioMixerGroup = Resources.Load<AudioMixer>("Audio/MasterMixer").FindMatchingGroups("Music")[0];
            // The params array is copied into a new list for the player.
            go.AddComponent<AudioSequencePlayer>().PlayList = new System.Collections.Generic.List<AudioData>(playList);
        }

        static AudioClip Clip(string name)
        {
            // Every sound path gets the "Audio/" prefix, so "UI/Open" loads "Audio/UI/Open";
            // Resources.Load returns null when no such clip exists.
            return Resources.Load<AudioClip>("Audio/" + name);
        }

        /// <summary>
        /// Screens are built with false as the panel's third argument, like the hidden menus.
        /// </summary>
        static InfoScreen Screen(string name, Transform parent)
        {
            return Ui.Panel(name, parent, false).AddComponent<InfoScreen>();
        }

        /// <summary>
        /// A button that shows "selected" while it is the chosen one.
        /// </summary>
        static UIButton Choice(string name, Transform parent, string label)
        {
            var button = Ui.Button<UIButton>(name, parent, label);
            // The "selected" text is the button's SelectedObject, which marks the chosen button.
            button.SelectedObject = Ui.Text("Selected", button.transform, "selected").gameObject;
            return button;
        }

        static T Slider<T>(string name, Transform parent, float max) where T : Slider
        {
            // The label sits in its own panel named after the slider plus "Label", ahead of the
            // slider's panel.
            Ui.Text("Label", Ui.Panel(name + "Label", parent).transform, name);
            var slider = Ui.Panel(name, parent).AddComponent<T>();
            // Only the maximum is set; the minimum keeps its default of 0.
            slider.maxValue = max;
            return slider;
        }
    }
}
