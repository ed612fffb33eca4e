/*
 * Tests the settings, help, tutorial, audio, quality, controls, analytics, mission briefing and
 * music code, plus the StateMachine and pager controls, by starting GameRun and typing click, drag
 * and screen commands. GameObject.Find returns only active objects, so asserting its result true
 * or false checks whether a panel is shown. GameRun.Printed runs an action and returns what it
 * logged, and the audio and analytics asserts search that text for play lines and events. The
 * persistence tests quit and restart on the same prefs path.
 */
using System;
using System.IO;
using StandIn;
using UnityEngine;
using WelbeVel;
using WelbeVel.Audio;
using WelbeVel.InfoScreens.Impl;
using WelbeVel.Quality;
using WelbeVel.UI;
using Xunit;

namespace Tests
{
    public class MenusTests
    {
        /// <summary>
        /// Path prefix for the help pages. TrimEnd drops the final slash so that the same prefix
        /// names the overlay itself.
        /// </summary>
        const string Help = "Canvas/Settings/SettingsHelp/HelpOverlay/";

        /// <summary>
        /// The game started and its main menu open (the daily rewards may have opened over it).
        /// </summary>
        static void Start(string prefs)
        {
            GameRun.Start(prefs);
            GameRun.ShowMainMenu();
        }

        /// <summary>
        /// Fails the test if the parameter is not exposed on the mixer. In the asserts, values run
        /// from -80 at zero volume to 0 at full volume.
        /// </summary>
        static float Mixer(string name)
        {
            float value;
            Assert.True(AudioManager.Instance.MasterMixer.GetFloat(name, out value));
            return value;
        }

        /// <summary>
        /// Takes a full path from the scene root. If no active object matches, GetComponent is
        /// called on null and throws.
        /// </summary>
        static T Find<T>(string path) where T : Component
        {
            return GameObject.Find(path).GetComponent<T>();
        }

        [Fact]
        public void MenuOpensAndClosesByNameAndTheTutorialShowsOnce()
        {
            string prefs = GameRun.NewPrefsPath();
            Start(prefs);
            // A new account shows the tutorial. Next, Next, Previous lands on page 2 of 3, and two
            // more Next clicks close it.
            Assert.Contains("Tutorial 1/3", GameRun.Type("screen"));
            GameRun.Type("click Backdrop/Next", "click Backdrop/Next", "click Backdrop/Previous");
            Assert.Contains("Tutorial 2/3", GameRun.Type("screen"));
            GameRun.Type("click Backdrop/Next", "click Backdrop/Next");
            Assert.DoesNotContain("Tutorial", GameRun.Type("screen"));

            // Opening Settings by name hides the main menu, and closing it must not bring the
            // finished tutorial back.
            MenuManager.Instance.OpenMenu("Settings");
            Assert.True(GameObject.Find("Canvas/Settings"));
            Assert.False(GameObject.Find("Canvas/MainMenu"));
            MenuManager.Instance.CloseMenu("Settings");
            Assert.False(GameObject.Find("Canvas/Settings"));
            Assert.DoesNotContain("Tutorial", GameRun.Type("screen"));
            var tutorial = GameObject.Find("Canvas/Tutorial");
            // Turning the tutorial object off and on again must neither log it nor show it.
            Assert.DoesNotContain("Tutorial", GameRun.Printed(() => { tutorial.SetActive(false); tutorial.SetActive(true); }) + GameRun.Type("screen"));
            GameRun.Quit();

            // The next run on the same prefs file skips the tutorial too.
            Start(prefs);
            Assert.DoesNotContain("Tutorial", GameRun.Type("screen"));
        }

        [Fact]
        public void HelpOverlaysShowPageAndHideThroughTheManager()
        {
            Start(GameRun.NewPrefsPath());
            Engine.Frames(2);
            // Help on the main menu sends an analytics screen event, and a second click hides its
            // help screen.
            Assert.Contains("[Analytics] screen  (Help Main Menu)", GameRun.Type("click MainMenu/Help"));
            Assert.True(GameObject.Find("Canvas/MainMenu/MainHelp/HelpScreen"));
            GameRun.Type("click MainMenu/Help");
            Assert.False(GameObject.Find("Canvas/MainMenu/MainHelp/HelpScreen"));

            // Three Next clicks reach ControlsHelp, and Previous goes back to QualityHelp. After
            // Hide, Show reopens on AudioHelp rather than on QualityHelp.
            GameRun.Type("click Settings", "wait 0.6", "click Settings/Help", "click HelpOverlay/Next", "click HelpOverlay/Next", "click HelpOverlay/Next");
            Assert.True(GameObject.Find(Help + "ControlsHelp"));
            GameRun.Type("click HelpOverlay/Previous");
            Assert.True(GameObject.Find(Help + "QualityHelp"));
            Assert.False(GameObject.Find(Help + "ControlsHelp"));
            InfoScreenManager.Instance.Hide();
            Assert.False(GameObject.Find(Help.TrimEnd('/')));
            InfoScreenManager.Instance.Show();
            Assert.True(GameObject.Find(Help + "AudioHelp"));
        }

        [Fact]
        public void AudioSlidersSetMixerVolumesPreviewAndAreKeptForTheNextRun()
        {
            string prefs = GameRun.NewPrefsPath();
            Start(prefs);
            GameRun.Type("click Settings", "wait 0.2");
            // Dragging MusicVolume by -50 plays the preview once and sets 0.5. With the curve -80
            // * (1 - v)^4 that gives -80 * 0.0625 = -5. Dragging MasterVolume by -160 reaches 0,
            // which gives -80.
            Assert.Contains("Music_Audio plays Preview once", GameRun.Type("drag MusicVolume -50 0"));
            GameRun.Type("drag MasterVolume -160 0");
            Assert.Equal(0.5f, AudioManager.Instance.GetVolume(SoundType.Music), 3);
            Assert.Equal(-5f, Mixer("Music"), 3);
            Assert.Equal(-80f, Mixer("Master"), 3);
            // quit with the settings still open
            GameRun.Quit();

            Start(prefs);
            // Even though the run quit with Settings open, the next run restores Music at -5 and
            // Master at 0, and FX keeps its default of 1.
            Assert.Equal(-5f, Mixer("Music"), 3);
            Assert.Equal(0f, AudioManager.Instance.GetVolume(SoundType.Master));
            Assert.Equal(1f, AudioManager.Instance.GetVolume(SoundType.FX));
        }

        [Fact]
        public void QualitySlidersSetTheEngineAndAreRestored()
        {
            string prefs = GameRun.NewPrefsPath();
            Start(prefs);
            // Moving the anti-aliasing slider to level 1 gives 2 samples, and moving the texture
            // slider left gives a masterTextureLimit of 2.
            GameRun.Type("click Settings", "click QualityTab", "drag AntiAliasing 33 0", "drag TextureQuality -67 0");
            Assert.Equal(2, QualitySettings.antiAliasing);
            Assert.Equal(2, QualitySettings.masterTextureLimit);
            GameRun.Quit();

            // The engine value is cleared before the restart, so reading 2 again proves that the
            // saved level was applied.
            QualitySettings.antiAliasing = 0;
            Start(prefs);
            Assert.Equal(2, QualitySettings.antiAliasing);
            GameRun.Type("click Settings", "click QualityTab");
            // The texture slider is inverted and reads 3 minus the level: a limit of 2 shows 1,
            // and a TextureQuality of 3 (further down) shows 0.
            Assert.Equal(1f, Find<UISlider>("Canvas/Settings/Quality/TextureQuality").value);
        }

        [Fact]
        public void ControlsButtonsAndSensitivityChangeTheSavedAccount()
        {
            string prefs = GameRun.NewPrefsPath();
            Start(prefs);
            // The buttons set Joystick movement and Tilt rotation, and the Sensitivity drag of -40
            // is read back as 0.6 in the next run.
            GameRun.Type("click Settings", "click ControlsTab", "click Joystick", "click Tilt", "drag Sensitivity -40 0");
            Assert.Equal(ThrottleType.Joystick, Account.Instance.MovementControls);
            Assert.Equal(ControlType.Tilt, Account.Instance.RotateControls);
            Assert.True(Find<UIButton>("Canvas/Settings/Controls/Tilt").Selected);
            Assert.False(Find<UIButton>("Canvas/Settings/Controls/Touch").Selected);
            GameRun.Quit();

            Start(prefs);
            Assert.Equal(ThrottleType.Joystick, Account.Instance.MovementControls);
            Assert.Equal(0.6f, Account.Instance.RotateSensitivity, 3);
        }

        [Fact]
        public void AudioManagerPlaysMusicAndOneShotsByClipAndById()
        {
            Start(GameRun.NewPrefsPath());
            AudioManager audio = AudioManager.Instance;
            Assert.Contains("UI_Audio plays Click once", GameRun.Type("click Settings"));
            // PlayMusic by id puts the Victory clip on the music source and loops it.
            audio.PlayMusic("Victory");
            AudioSource music = audio.GetAudioSources(SoundType.Music);
            Assert.Equal("Victory", music.clip.name);
            Assert.True(music.isPlaying && music.loop);
            // The Explosion id plays one of Explosion1 and Explosion2.
            Assert.Matches("FX_Audio plays Explosion[12] once", GameRun.Printed(() => audio.PlayOneShot("Explosion")));
            // Replaying the clip that is already playing logs nothing.
            Assert.Equal("", GameRun.Printed(() => audio.PlayMusic(music.clip)));
            var clip = Resources.Load<AudioClip>("Audio/Music/Other");
            Assert.Contains("Music_Audio plays Other looped at volume 0.5", GameRun.Printed(() => audio.PlayMusic(clip, 0.5f)));
            // An unknown id logs nothing.
            Assert.Equal("", GameRun.Printed(() => audio.PlayOneShot("NoSuchId")));
        }

        [Fact]
        public void AudioManagerWithoutAMixerPlaysOnOneSourcePerType()
        {
            Start(GameRun.NewPrefsPath());
            AudioManager audio = AudioManager.Instance;
            // With no mixer the music still plays, and after stopping there is exactly one
            // Music_Audio source.
            audio.MasterMixer = null;
            Assert.Contains("Music_Audio plays Victory looped", GameRun.Printed(() => audio.PlayMusic("Victory")));
            audio.StopMusic();
            Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.name == "Music_Audio");
        }

        [Fact]
        public void SoundOnEnablePicksItsRandomClipsEvenly()
        {
            Start(GameRun.NewPrefsPath());
            GameRun.Type("click Settings");
            var sound = Find<PlaySoundOnEnable>("Canvas/Settings");
            // Each disable and enable plays one pick. Counting occurrences as Split length minus 1
            // gives 200 picks in all, and Open must fall within 100 ± 20.
            sound.PlayType = PlayType.Random;
            sound.AudioClips = new[] { Resources.Load<AudioClip>("Audio/UI/Open"), Resources.Load<AudioClip>("Audio/UI/Preview") };
            string played = GameRun.Printed(() =>
            {
                for (int i = 0; i < 200; i++) { sound.enabled = false; sound.enabled = true; }
            });
            // Split with a string separator is the .NET overload that takes no options argument.
            int open = played.Split("plays Open").Length - 1;
            Assert.Equal(200, open + played.Split("plays Preview").Length - 1);
            Assert.InRange(open, 80, 120);
        }

        [Fact]
        public void SequencePlaysItsListInOrderAfterLoadingAndFadesWhenTheMissionEnds()
        {
            Start(GameRun.NewPrefsPath());
            // The menu music plays and loops on the MenuMusic source before any mission starts.
            var menu = GameObject.Find("MenuMusic").GetComponent<AudioSource>();
            Assert.True(menu.isPlaying && menu.loop);
            string played = GameRun.Printed(() =>
            {
                GameRun.Type("click Play", "click Mission1");
                Example.Scenes.WaitForLoading();
                Engine.Wait(4f);
            });
            // The play lines must come in list order: BattleIntro, then Battle, then BattleLoop
            // looped. On failure the message shows the whole log.
            int intro = played.IndexOf("BattleMusic plays BattleIntro at"), battle = played.IndexOf("BattleMusic plays Battle at");
            Assert.True(intro >= 0 && intro < battle && battle < played.IndexOf("BattleMusic plays BattleLoop looped"), played);

            // MissionComplete logs the Victory event and switches the music to Victory, and 0.6 s
            // later the battle music has faded to volume 0.
            string ended = GameRun.Printed(MissionEvents.MissionComplete);
            Assert.Contains("event Victory at mission {Mission 1=1}", ended);
            Assert.Contains("Music_Audio plays Victory looped", ended);
            Engine.Wait(0.6f);
            Assert.Equal(0f, Find<AudioSource>("Hud/BattleMusic").volume);
        }

        [Fact]
        public void SequenceEndsAfterItsLastClipThatDoesNotLoop()
        {
            Start(GameRun.NewPrefsPath());
            GameRun.Type("click Play", "click Mission1");
            Example.Scenes.WaitForLoading();
            // With the third entry removed, Battle must still play, and the list must run out
            // without an exception.
            Find<AudioSequencePlayer>("Hud/BattleMusic").PlayList.RemoveAt(2);

            string played = GameRun.Printed(() => Engine.Wait(4f));
            Assert.DoesNotContain("Exception", played);
            Assert.Contains("BattleMusic plays Battle at", played);
        }

        [Fact]
        public void StoppedSequencePlaysNoMoreClips()
        {
            Start(GameRun.NewPrefsPath());
            GameRun.Type("click Play", "click Mission1");
            Example.Scenes.WaitForLoading();
            // Battle starts within 1.5 s, and after Stop three more seconds pass with no play
            // lines.
            Assert.Contains("BattleMusic plays Battle at", GameRun.Printed(() => Engine.Wait(1.5f)));

            Find<AudioSequencePlayer>("Hud/BattleMusic").Stop();
            Assert.DoesNotContain("BattleMusic plays", GameRun.Printed(() => Engine.Wait(3f)));
        }

        [Fact]
        public void AnalyticsGetsScreensPurchasesAndPowerUps()
        {
            Start(GameRun.NewPrefsPath());
            Assert.Contains("[Analytics] screen  (Settings)", GameRun.Type("click Settings"));
            Assert.Contains("[Analytics] Transaction gems 4.99 USD", GameRun.Printed(() => WelbeVel.Analytics.AnalyticsManager.Transaction("gems", 4.99m, "USD")));
            GameRun.Type("click Back", "click Play", "click Mission1");
            Example.Scenes.WaitForLoading();
            // The Airstrike use with 2 logs one Powerups event under Air raid, while the Missile
            // and Repair calls log none.
            Assert.Contains("event Powerups {Air raid=1}", GameRun.Printed(() => EventManager.SpecialUsed(SpecialType.Airstrike, 2)));
            Assert.DoesNotContain("Powerups", GameRun.Printed(() => EventManager.SpecialUsed(SpecialType.Missile, 1)));
            Assert.DoesNotContain("Powerups", GameRun.Printed(() => EventManager.SpecialUsed(SpecialType.Repair, 0)));
            var facilitator = Find<AnalyticsFacilitator>("Hud/MissionAnalytics");
            // SendMissionPlayEvent logs Played Mission for Mission 1.
            Assert.Contains("event Played Mission {Mission 1=1}", GameRun.Printed(facilitator.SendMissionPlayEvent));
        }

        [Fact]
        public void SettingsTabsSwitchPagesWithTheirPageText()
        {
            Start(GameRun.NewPrefsPath());
            GameRun.Type("click Settings");
            var tabs = Find<UISwitchMenu>("Canvas/Settings");
            // The screen text numbers pages from 1, while SelectedIndex counts from 0. Controls is
            // 3/3 at index 2; Next from 2 wraps to 0 and Previous from 0 wraps back to 2.
            Assert.Contains("Settings: Audio (1/3)", GameRun.Type("screen"));
            GameRun.Type("click ControlsTab");
            Assert.Contains("Settings: Controls (3/3)", GameRun.Type("screen"));
            Assert.Equal(2, tabs.SelectedIndex);
            tabs.Next();
            Assert.Equal(0, tabs.SelectedIndex);
            tabs.Previous();
            Assert.Equal(2, tabs.SelectedIndex);
            Assert.True(GameObject.Find("Canvas/Settings/Controls"));
            Assert.False(GameObject.Find("Canvas/Settings/Audio"));
        }

        [Fact]
        public void BriefingPagesShowTheMissionsTitleAndDescriptionAndSkipToTheLast()
        {
            Start(GameRun.NewPrefsPath());
            // Starting Mission1 plays the horn. Page 1 shows the mission title and page 2 its
            // description.
            Assert.Contains("FX_Audio plays Horn once", GameRun.Type("click Play", "click Mission1"));
            Example.Scenes.WaitForLoading();
            var briefing = Find<UIPageSequence>("Hud/Briefing");
            Assert.Equal("Ambush", Find<UnityEngine.UI.Text>("Hud/Briefing/Page1").text);
            GameRun.Type("click Briefing/Page1/Next");
            Assert.Equal("Sink the destroyer lying in wait ahead of the fleet.", Find<UnityEngine.UI.Text>("Hud/Briefing/Page2").text);
            // SkipTo(0) from page 2 leaves page 2 shown. Next on the last page closes the
            // briefing, leaving no Text in it.
            briefing.SkipTo(0);
            Assert.True(GameObject.Find("Hud/Briefing/Page2"));
            GameRun.Type("click Briefing/Page2/Next");
            Assert.Empty(briefing.GetComponentsInChildren<UnityEngine.UI.Text>());

            GameRun.Type("click Menu");
            Example.Scenes.WaitForLoading();
            GameRun.ShowMainMenu();
            GameRun.Type("click Play", "click Mission1");
            Example.Scenes.WaitForLoading();
            // On a second visit, Skip on page 1 jumps straight to page 2.
            GameRun.Type("click Briefing/Page1/Skip");
            Assert.True(GameObject.Find("Hud/Briefing/Page2"));
            Assert.False(GameObject.Find("Hud/Briefing/Page1"));
        }

        [Fact]
        public void VolumeCurveEasesTowardFullAndBadSavesFallBackToDefaults()
        {
            Start(GameRun.NewPrefsPath());
            AudioManager audio = AudioManager.Instance;
            // Volume 0 gives -80, and 2 is clamped to 1, giving 0. Then 0.25 gives -80 * 0.75^4 =
            // -80 * 0.31640625, about -25.31.
            audio.SetVolume(SoundType.UI, 0f);
            Assert.Equal(-80f, Mixer("UI"));
            audio.SetVolume(SoundType.UI, 2f);
            Assert.Equal(0f, Mixer("UI"));
            Assert.Equal(1f, audio.GetVolume(SoundType.UI));
            audio.SetVolume(SoundType.FX, 0.25f);
            Assert.Equal(-80f * 0.31640625f, Mixer("FX"), 3);
            audio.Save();
            Assert.Contains("<Name>FX</Name>", PlayerPrefs.GetString("AudioVolumes"));

            // Unparsable XML makes Load fall back to four entries, with FX at 0, which is full
            // volume.
            PlayerPrefs.SetString("AudioVolumes", "not xml");
            audio.Load();
            Assert.Equal(4, audio.AudioVolumes.Count);
            Assert.Equal(0f, Mixer("FX"));
        }

        [Fact]
        public void QualityLevelsMapToSamplesAndTheTextureSliderIsInverted()
        {
            Start(GameRun.NewPrefsPath());
            // Levels 0 to 3 map to 0, 2, 4 and 8 samples.
            int[] samples = { 0, 2, 4, 8 };
            for (int level = 0; level < samples.Length; level++)
            {
                QualityManager.AntiAliasing = level;
                Assert.Equal(samples[level], QualitySettings.antiAliasing);
            }
            // A TextureQuality of 3 shows as 0 on the inverted slider, while anti-aliasing level 3
            // shows as 3.
            QualityManager.TextureQuality = 3;
            GameRun.Type("click Settings", "click QualityTab");
            Assert.Equal(0f, Find<UISlider>("Canvas/Settings/Quality/TextureQuality").value);
            Assert.Equal(3f, Find<UISlider>("Canvas/Settings/Quality/AntiAliasing").value);
            // as a click on the track or a key press moves it
            Find<UISlider>("Canvas/Settings/Quality/AntiAliasing").value = 1f;
            // Setting the value directly to 1 applies level 1, which is 2 samples.
            Assert.Equal(2, QualitySettings.antiAliasing);
        }

        enum Phase { Idle, Run }

        /// <summary>
        /// The methods are named Begin_, End_ or Update_ followed by a Phase name, and each call is
        /// recorded in Log.
        /// </summary>
        class Machine
        {
            public string Log = "";
            void Begin_Idle() { Log += "bi "; }
            void End_Idle() { Log += "ei "; }
            void Begin_Run() { Log += "br "; }
            void Update_Run() { Log += "ur "; }
        }

        [Fact]
        public void StateMachinesEnterExitAndIgnoreTheSameState()
        {
            var owner = new Machine();
            var machine = new StateMachine<Phase>(owner);
            // Setting Idle twice logs bi only once. Run logs ei and br, and with true also one ur
            // right away, so the single Update adds the second ur. oldState keeps Idle.
            machine.SetState(Phase.Idle);
            machine.SetState(Phase.Idle);
            machine.SetState(Phase.Run, true);
            machine.Update();
            Assert.Equal("bi ei br ur ur ", owner.Log);
            Assert.Equal(Phase.Idle, machine.oldState);

            Start(GameRun.NewPrefsPath());
            Engine.Frames(2);
            // Show and Hide fix the help screen's state whatever Toggle left just before.
            InfoScreenManager.Instance.Toggle();
            InfoScreenManager.Instance.Show();
            Assert.True(GameObject.Find("Canvas/MainMenu/MainHelp/HelpScreen"));
            InfoScreenManager.Instance.Toggle();
            InfoScreenManager.Instance.Hide();
            Assert.False(GameObject.Find("Canvas/MainMenu/MainHelp/HelpScreen"));
        }

        [Fact]
        public void PagersStopAtTheirEnds()
        {
            Start(GameRun.NewPrefsPath());
            var tutorial = Find<TutorialUI>("Canvas/Tutorial");
            // Previous on the first page stays at 0, and three Next calls run past the last page
            // and close the tutorial.
            tutorial.Previous();
            Assert.Equal(0, tutorial.SelectedIndex);
            tutorial.Next();
            tutorial.Next();
            tutorial.Next();
            Assert.False(tutorial.Active);

            GameRun.Type("click Settings");
            var tabs = Find<UISwitchMenu>("Canvas/Settings");
            // With CanLoop off, Previous at index 0 and Next at index 2 both stay where they are.
            tabs.CanLoop = false;
            tabs.Previous();
            Assert.Equal(0, tabs.SelectedIndex);
            tabs.SetSelection(2);
            tabs.Next();
            Assert.Equal(2, tabs.SelectedIndex);
            // With AllowSwitchOff on, clicking the selected Controls tab deselects it, giving
            // index -1, which the screen shows as 0/3.
            tabs.AllowSwitchOff = true;
            Assert.DoesNotContain("Exception", GameRun.Type("click ControlsTab"));
            Assert.Equal(-1, tabs.SelectedIndex);
            Assert.Contains("Settings: Controls (0/3)", GameRun.Type("screen"));
        }
    }
}
