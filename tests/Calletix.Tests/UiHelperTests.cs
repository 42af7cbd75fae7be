using System.Collections.Generic;
using System.Linq;
using ModelShark;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Calletix.Tests
{
    public class UiHelperTests : SceneTest
    {
        [Fact]
        public void ButtonCooldownIgnoresClicksForItsCooldownThenTakesThemAgain()
        {
            // With a 0.5 s cooldown, the click at 0.4 s falls inside it and the one at 0.6 s does
            // not.
            EngineLoop.LoadScene(() => Set(Add<ButtonCooldownHelper>(), "cooldownTime", 0.5f));
            var button = Object.FindObjectOfType<Button>();
            int clicks = 0;
            button.onClick.AddListener(() => clicks++);
            Click(button);
            EngineLoop.RunSeconds(0.4f);
            Click(button);
            Assert.False(button.interactable);
            EngineLoop.RunSeconds(0.2f);
            Assert.True(button.interactable);
            Click(button);
            // Only the first and third clicks got through.
            Assert.Equal(2, clicks);
        }

        [Fact]
        public void ButtonGroupCooldownBlocksEveryButtonOfTheGroupAfterAClickOnOne()
        {
            Button a = null, b = null;
            EngineLoop.LoadScene(() =>
            {
                var group = Add<ButtonGroupCooldownHelper>();
                a = Add<Button>(group.transform); b = Add<Button>(group.transform);
                Set(group, "buttons", new List<Button> { a, b });
            });
            Click(a);
            // The group is expected to block its buttons one frame after the click.
            EngineLoop.Run(1);
            Assert.False(a.interactable || b.interactable);
            EngineLoop.RunSeconds(1.1f);
            Assert.True(a.interactable && b.interactable);
        }

        [Fact]
        public void ButtonLinkOpensItsUrlOnClickButNothingWithAnEmptyUrlOrWhileDisabled()
        {
            ButtonLinkHelper link = null;
            EngineLoop.LoadScene(() => link = Add<ButtonLinkHelper>());
            var button = link.GetComponent<Button>();
            Click(button);
            // An empty URL logs an error instead of opening anything.
            Assert.Contains("Error: ButtonLinkHelper: URL is empty", Logs);
            Set(link, "url", "https://example.org/shop");
            link.enabled = false;
            // The button still clicks while the component is disabled, but no URL opens.
            Click(button);
            Assert.Empty(Application.OpenedUrls);
            link.enabled = true;
            Click(button);
            Assert.Equal(new[] { "https://example.org/shop" }, Application.OpenedUrls);
        }

        [Fact]
        public void ToggleGroupInitTurnsOnThatToggleAloneWithoutNotifying()
        {
            ToggleGroupInitializer init = null;
            var toggles = new Toggle[3];
            EngineLoop.LoadScene(() =>
            {
                init = Add<ToggleGroupInitializer>(); // its toggles: the children
                for (int i = 0; i < 3; i++) { toggles[i] = Add<Toggle>(init.transform); toggles[i].group = init.GetComponent<ToggleGroup>(); }
            });
            // The listeners below are added after the load frame, so only what Init does gets
            // counted.
            EngineLoop.Run(1);
            int notified = 0;
            foreach (var t in toggles) t.onValueChanged.AddListener(_ => notified++);
            init.Init(2);
            Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(toggles, t => t.isOn));
            Assert.Equal(0, notified);
            Assert.False(init.GetComponent<ToggleGroup>().allowSwitchOff);

            init.Init(3);
            // With three toggles, index 3 only logs an error and leaves the current choice on.
            Assert.Contains("Error: [ToggleGroupInitializer] Index 3 is out of range.", Logs);
            Assert.True(toggles[2].isOn);
        }

        [Fact]
        public void ATutorialButtonClickedWithinItsStartDelayKeepsItsHighlightOff()
        {
            UITutorialButton tutorialButton = null;
            EngineLoop.LoadScene(() => { tutorialButton = Add<UITutorialButton>(); Set(tutorialButton, "stepID", 7); Set(tutorialButton, "startDelay", 0.5f); });
            EngineLoop.Run(1);
            com.ootii.Messages.MessageDispatcher.SendMessageData("OnTutorialStart", 7);
            // The click lands inside the 0.5 s start delay.
            Click(tutorialButton.GetComponent<Button>());
            EngineLoop.RunSeconds(0.6f);
            Assert.False(tutorialButton.GetComponent<Abu.TutorialHighlight>().enabled);
        }

        [Fact]
        public void ResolutionStepsKeepTheWindowWhenNoConfiguredSizeFitsTheMonitor()
        {
            Screen.fullScreen = false;
            ResolutionManager manager = null;
            EngineLoop.LoadScene(() => Set(manager = Add<ResolutionManager>(), "customResolutions", new List<Vector2Int> { new Vector2Int(2560, 1440) }));
            EngineLoop.Run(1);
            // 2560x1440 is the only configured size and nothing fits, so the list is empty.
            // Stepping next and previous must then leave the window as it is.
            Assert.Empty(manager.GetResolutions());
            manager.ChangeResolutionToNext();
            manager.ChangeResolutionToPrevious();
            var closest = manager.GetClosestResolution();
            Assert.Equal(new[] { 1920, 1080 }, new[] { closest.width, closest.height });
        }

        [Fact]
        public void ButtonTextFollowsWhetherItsButtonIsInteractable()
        {
            Button button = null; TextMeshProUGUI text = null;
            EngineLoop.LoadScene(() =>
            {
                var helper = Add<ButtonTextColorHelper>();
                Set(helper, "button", button = helper.gameObject.AddComponent<Button>());
                Set(helper, "textMeshPro", text = Add<TextMeshProUGUI>(helper.transform));
            });
            button.interactable = false;
            EngineLoop.Run(1);
            Assert.Equal(Color.gray, text.color);
            button.interactable = true;
            EngineLoop.Run(1);
            Assert.Equal(Color.white, text.color);
        }

        [Fact]
        public void TextTakesTheColourMappedToItsImageColourElseTheDefault()
        {
            TextToImageSyncHelper sync = null;
            EngineLoop.LoadScene(() =>
            {
                sync = Add<TextToImageSyncHelper>();
                sync.referenceImage = Add<Image>(sync.transform);
                sync.textComponent = Add<TextMeshProUGUI>(sync.transform);
                sync.defaultTextColor = Color.black;
                sync.colorMappings.Add(new ColorMapping { imageColor = Color.red, textColor = Color.yellow });
            });
            // Near red is enough to match the red mapping.
            sync.referenceImage.color = new Color(0.95f, 0.05f, 0f, 1f);
            EngineLoop.Run(1);
            Assert.Equal(Color.yellow, sync.textComponent.color);
            // A colour with no mapping falls back to the default text colour.
            sync.referenceImage.color = Color.blue;
            EngineLoop.Run(1);
            Assert.Equal(Color.black, sync.textComponent.color);
        }

        /// <summary>
        /// Builds a selector with text and the three named buttons. The buttons are found by name
        /// in the tests.
        /// </summary>
        static UISelectorButtonGroup Selector(params string[] titles)
        {
            var selector = Add<UISelectorButtonGroup>();
            Set(selector, "text", Add<TextMeshProUGUI>(selector.transform));
            foreach (var f in new[] { "prevButton", "nextButton", "selectButton" }) Set(selector, f, Add<Button>(selector.transform, f));
            selector.selectorItems = titles.Select(t => new SelectorItem(t)).ToList();
            return selector;
        }

        [Fact]
        public void SelectorSteppingWrapsRoundAndReportsTheIndex()
        {
            UISelectorButtonGroup selector = null;
            // Start index 7 with three items is out of range and falls back to the first item.
            EngineLoop.LoadScene(() => (selector = Selector("A", "B", "C")).startIndex = 7); // out of range: the first item
            var text = selector.GetComponentInChildren<TextMeshProUGUI>();
            Button Button(string name) => selector.transform.Find(name).GetComponent<Button>();
            var changed = new List<int>(); var pressed = new List<int>();
            selector.onValueChanged.AddListener(changed.Add);
            selector.onButtonPressed.AddListener(pressed.Add);
            EngineLoop.Run(1);
            Assert.Equal("A", text.text);
            // next gives 1, prev gives 0, and prev from 0 wraps round to 2.
            Click(Button("nextButton")); Click(Button("prevButton")); Click(Button("prevButton"));
            EngineLoop.Run(1);
            Assert.Equal("C", text.text);
            Click(Button("selectButton"));
            Assert.Equal(new[] { 1, 0, 2 }, changed);
            Assert.Equal(new[] { 2 }, pressed);
        }

        [Fact]
        public void SelectorShowsItsStartItemTranslatedWhenLocalized()
        {
            Languages("{'Languages':['English','Chinese'],'Terms':{'Easy':['Easy','简单'],'Hard':['Hard','困难']}}");
            UISelectorButtonGroup selector = null;
            // Start index 1 shows "Hard", which is expected translated once the language is
            // Chinese.
            EngineLoop.LoadScene(() => { selector = Selector("Easy", "Hard"); selector.startIndex = 1; Set(selector, "useLocalization", true); });
            I2.Loc.LocalizationManager.CurrentLanguage = "Chinese";
            EngineLoop.Run(1);
            Assert.Equal("困难", selector.GetComponentInChildren<TextMeshProUGUI>().text);
        }

        [Fact]
        public void HudButtonShowsEitherItsSelectedIconOrItsImage()
        {
            UIHudButtonHelper hud = null; GameObject icon = null; Image image = null;
            EngineLoop.LoadScene(() =>
            {
                hud = Add<UIHudButtonHelper>();
                Set(hud, "upperIcon", icon = new GameObject("icon"));
                Set(hud, "buttonImage", image = Add<Image>(hud.transform));
            });
            hud.SetSelected(true);
            Assert.True(icon.activeSelf && !image.enabled);
            hud.SetSelected(false);
            Assert.True(!icon.activeSelf && image.enabled);
        }

        [Fact]
        public void LandscapeCanvasGoesAboveTheTutorialWhileItShows()
        {
            Canvas canvas = null; GameObject tutorial = null;
            EngineLoop.LoadScene(() =>
            {
                var helper = Add<UILandscapeLayerHelper>();
                Set(helper, "tutorial", tutorial = new GameObject("tutorial"));
                Set(helper, "canvas", canvas = helper.gameObject.AddComponent<Canvas>());
            });
            EngineLoop.Run(1);
            // 30 while the tutorial object is active, and 10 once it is inactive.
            Assert.Equal(30, canvas.sortingOrder);
            tutorial.SetActive(false);
            EngineLoop.Run(1);
            Assert.Equal(10, canvas.sortingOrder);
        }

        [Fact]
        public void MoneyTooltipExplainsAShortSuffixAndHidesWithoutOne()
        {
            TextMeshProUGUI money = null, tip = null; TooltipTrigger trigger = null;
            EngineLoop.LoadScene(() =>
            {
                var helper = Add<MoneyUnitHelper>();
                Set(helper, "moneyText", money = Add<TextMeshProUGUI>(helper.transform));
                Set(helper, "tooltipText", tip = Add<TextMeshProUGUI>(helper.transform));
                Set(helper, "tooltipTrigger", trigger = helper.gameObject.AddComponent<TooltipTrigger>());
            });
            // 2.5e9 is formatted with the B suffix, so the tooltip explains it.
            money.text = NumberFormatter.NumberFormatThreeDigits(2.5e9);
            EngineLoop.Run(1);
            Assert.True(trigger.enabled);
            Assert.Equal("1B = 1E9", tip.text);
            // "999" has no suffix, so the tooltip trigger is turned off.
            money.text = "999";
            EngineLoop.Run(1);
            Assert.False(trigger.enabled);
        }

        [Fact]
        public void TooltipTextFollowsTheLanguageWithinASecondAndWithoutAKeyLogsAndSetsNothing()
        {
            Languages("{'Languages':['English','Chinese'],'Terms':{'TipFood':['Drop food','投放食物']}}");
            TooltipTrigger trigger = null, keyless = null;
            EngineLoop.LoadScene(() =>
            {
                Set((trigger = Add<TooltipTrigger>()).gameObject.AddComponent<TooltipTextHelper>(), "key", "TipFood");
                (keyless = Add<TooltipTrigger>()).gameObject.AddComponent<TooltipTextHelper>();
            });
            // A helper without a key only logs, and its trigger's text stays null.
            Assert.Contains("Error: TooltipTextHelper: No key set on this GameObject.", Logs);
            Assert.Null(keyless.GetText("BodyText"));
            Assert.Equal("Drop food", trigger.GetText("BodyText"));
            I2.Loc.LocalizationManager.CurrentLanguage = "Chinese";
            // The text is refreshed at most once a second, so 1.1 s is waited.
            EngineLoop.RunSeconds(1.1f);
            Assert.Equal("投放食物", trigger.GetText("BodyText"));
        }

        /// <summary>
        /// The panel is the hint's first child, which the tests read back with GetChild(0).
        /// </summary>
        static UIHint Hint(Sprite positive = null)
        {
            var hint = Add<UIHint>();
            var panel = new GameObject("panel");
            panel.transform.SetParent(hint.transform);
            Set(hint, "hintPanel", panel);
            Set(hint, "hintImage", panel.AddComponent<Image>());
            Set(hint, "hintCanvasGroup", panel.AddComponent<CanvasGroup>());
            Set(hint, "hintText", Add<TextMeshProUGUI>(panel.transform));
            Set(hint, "defaultPosition", Add<Transform>(hint.transform));
            Set(hint, "positiveHintSprite", positive);
            Set(hint, "positiveTextColor", Color.green);
            return hint;
        }

        [Fact]
        public void HintShowsItsMessageThenFadesAwayAfterItsTime()
        {
            var positive = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
            UIHint hint = null;
            EngineLoop.LoadScene(() => hint = Hint(positive));
            var panel = hint.transform.GetChild(0).gameObject;
            var text = panel.GetComponentInChildren<TextMeshProUGUI>(true);
            Assert.False(panel.activeSelf);
            hint.ShowHint("Sold!", true);
            Assert.True(panel.activeSelf);
            Assert.Equal(("Sold!", Color.green, positive), (text.text, text.color, panel.GetComponent<Image>().sprite));
            EngineLoop.RunSeconds(1f);   // grown and faded in by 0.5 s
            Assert.Equal((Vector3.one, 1f), (panel.transform.localScale, panel.GetComponent<CanvasGroup>().alpha));
            EngineLoop.RunSeconds(2.6f); // faded out by 3.5 s
            Assert.False(panel.activeSelf);
        }

        [Fact]
        public void ANewHintCancelsTheFadeOutOfTheOneBefore()
        {
            UIHint hint = null;
            EngineLoop.LoadScene(() => hint = Hint());
            var panel = hint.transform.GetChild(0).gameObject;
            hint.ShowHint("first", UIHint.ImageType.Money);
            EngineLoop.RunSeconds(3f);   // the first is fading out
            hint.ShowHint("second", UIHint.ImageType.Lock);
            // At 4 s the first hint would have finished fading by 3.5 s. The panel stays fully
            // visible only if the first fade was cancelled.
            EngineLoop.RunSeconds(1f);   // past the first's end
            Assert.True(panel.activeSelf);
            Assert.Equal(1f, panel.GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void PanelMovesFromItsStartToItsTargetOverItsDurationAndStartsOverWhenReenabled()
        {
            PanelTweenMover mover = null;
            EngineLoop.LoadScene(() =>
            {
                mover = Add<PanelTweenMover>();
                // The start transform sits at the origin, so the mover's own (-5, -5) is
                // overwritten when it is enabled.
                mover.startTransform = Add<Transform>(name: "start");
                mover.endTransform = Add<Transform>(name: "end");
                mover.endTransform.position = new Vector3(10, 4, 0);
                mover.transform.position = new Vector3(-5, -5, 0);
            });
            for (int run = 0; run < 2; run++)
            {
                Assert.Equal(Vector3.zero, mover.transform.position);
                EngineLoop.RunSeconds(0.5f);
                // Halfway through the move: x of about 5 of the 10 from start to end.
                Assert.InRange(mover.transform.position.x, 4.5f, 5.5f);
                mover.gameObject.SetActive(false); // mid move
                // Enabling again mid move must restart from the start, which the next pass of the
                // loop checks.
                mover.gameObject.SetActive(true);
            }
            // 1.1 s lets the move finish fully at the end.
            EngineLoop.RunSeconds(1.1f);
            Assert.Equal(new Vector3(10, 4, 0), mover.transform.position);
        }

        [Fact]
        public void ScrollListIsBackAtTheTopAfterEachEnable()
        {
            ScrollRect scroll = null;
            EngineLoop.LoadScene(() => scroll = Add<ResetScrollRectCoroutine>().GetComponent<ScrollRect>());
            scroll.normalizedPosition = new Vector2(0.3f, 0.2f);
            scroll.gameObject.SetActive(false);
            scroll.gameObject.SetActive(true);
            // The reset happens a frame after enabling. (0, 1) is the top of the list.
            EngineLoop.Run(1);
            Assert.Equal(new Vector2(0, 1), scroll.normalizedPosition);
        }

        [Fact]
        public void ScrollListTakesTheScrollSpeedOfTheSettings()
        {
            ScrollRect scroll = null;
            // The 35 given to scrollSpeed must show up as the scroll sensitivity.
            EngineLoop.LoadScene(() => { Add<RM>().scrollSpeed = 35f; scroll = Add<UIScrollSpeedHelper>().GetComponent<ScrollRect>(); });
            EngineLoop.Run(1);
            Assert.Equal(35f, scroll.scrollSensitivity);
        }

        [Fact]
        public void MaterialHelperKeepsWritingItsValuesAndWarnsOfUnknownProperties()
        {
            var material = new Material(Shader.Find("UI/Default"));
            EngineLoop.LoadScene(() =>
            {
                var helper = Add<UIMaterialAnimateHelper>();
                var image = Add<Image>(helper.transform);
                image.material = material;
                Set(helper, "image", image);
                Set(helper, "propertyNameA", "_Stencil"); Set(helper, "propertyValueA", 3f);
                Set(helper, "propertyNameC", "_Glow");
            });
            EngineLoop.Run(1);
            Assert.Equal(3f, material.GetFloat("_Stencil"));
            Assert.Contains("Warning: Material does not have property: _Glow", Logs);
            // The value is written again every frame, so an outside change is overwritten within
            // two frames.
            material.SetFloat("_Stencil", 0f);
            EngineLoop.Run(2);
            Assert.Equal(3f, material.GetFloat("_Stencil"));
        }
    }
}
