using System;
using System.Linq;
using DevMode;
using DranoNex;
using Noun;
using Noun.Tutorials;
using Obvitor;
using UnityEngine;
using UnityEngine.UI;
using static Example.Scenes;
using static UnityEngine.GameObject;

/// <summary>The objects each scene holds, with the names and components that its scripts look up.</summary>
public static class TestScenes
{
    /// <summary>
    /// Registers each scene's builder under its scene name. Open and scene loads build from these.
    /// </summary>
    public static void Define()
    {
        Layouts["Error"] = () => Make("ErrorText", Canvas(), typeof(Text), typeof(ErrorText));
        Layouts["Login"] = Login;
        Layouts["Register"] = RegisterPage;
        Layouts["TalmeroAccount"] = Account;
        Layouts["EnablePremium"] = EnablePremium;
        Layouts["NounLevelsMap"] = Map;
        Layouts["NounLevel"] = Level;
        Layouts["About"] = About;
        Layouts["Dictionnary"] = Dictionary;
        Layouts["ObvitorPage"] = Shop;
        Layouts["LanguageChanger"] = Languages;
        Layouts["DevMenu"] = DevMenu;
        Layouts["AppInfo"] = () => Make("AppInfo", Canvas(), typeof(Text), typeof(AppInfoText));
        Layouts["ResourceViewer"] = () =>
        {
            // The viewer sits on the View button, and the Path field and Target image are its
            // children.
            var viewer = Add<ResourceViewer>("View", Canvas(), typeof(Button));
            viewer.path = Add<InputField>("Path", viewer.transform);
            viewer.target = Add<Image>("Target", viewer.transform);
        };
        Layouts["CustomNounLevel"] = () =>
        {
            var canvas = Canvas();
            Add<NounJSONCLbutton>("PlayJson", canvas, typeof(Button)).inputField = Add<InputField>("Json", canvas);
        };
    }

    /// <summary>The about screen, with the screen parts and the dev-mode switch.</summary>
    static void About()
    {
        var canvas = Canvas();
        var button = Button("IconButton", canvas);
        // Icon must stay a child of IconButton, because the test toggles the button and expects
        // the icon colour to follow.
        Make("Icon", button.transform, typeof(ButtonIcon));
        Make("Upper", canvas, typeof(InputField), typeof(MajsInputField));
        Make("Return", canvas, typeof(Button), typeof(ReturnButton));
        Make("Back", canvas, typeof(AnyCanvasReturn));
        // The test expects the local x to return to this 5 after the object is moved.
        Make("Pinned", canvas, typeof(DontMove)).transform.localPosition = new Vector3(5, 5, 0);
        Make("Egg", canvas, typeof(Button), typeof(EasterEgg));
        Make("DevSwitch", canvas, typeof(Button), typeof(DevModeEnableButton));
    }

    static void Dictionary()
    {
        var canvas = Canvas();
        // Each card keeps Text as child 0 and Image as child 1. The tests read the sprite from
        // GetChild(1).
        var cards = Enumerable.Range(0, 3).Select(i =>
        {
            var card = Add<CaseToMemorize>("Card" + i, canvas);
            Make("Text", card.transform, typeof(Text));
            Make("Image", card.transform, typeof(Image));
            return card;
        }).ToArray();
        foreach (var (name, increment) in new[] { ("Previous", -1), ("Next", 1) })
        {
            // Both arrows share one card array and differ only in the sign of the step.
            var arrow = Add<DictionnaryArrow>(name, canvas);
            (arrow.increment, arrow.cards) = (increment, cards);
        }
    }

    static void Shop()
    {
        var canvas = Canvas();
        // Label("Coins") reads this Text child.
        Make("Text", Make("Coins", canvas, typeof(Coins)).transform, typeof(Text));
        // NotEnough starts hidden and is shared by the hint market and every track, so any failed
        // purchase shows it.
        var poor = Inactive(Make("NotEnough", canvas));
        var hint = Add<HintMarket>("OneCaseMarket", canvas);
        (hint.key, hint.price, hint.vousEtesPauvre) = ("HintCount-OneCase", 50, poor);
        hint.ownedCount = Add<Text>("Owned", hint.transform);
        hint.buyButton = Button("Buy", hint.transform);
        var player = Add<AudioSource>("Preview", canvas);
        var tracks = Enumerable.Range(0, 3).Select(i =>
        {
            var track = Add<ObvitorMusicElement>("Track" + i, canvas, typeof(Button));
            (track.vousEtesPauvre, track.musicPlayer) = (poor, player);
            Make("Text", track.transform, typeof(Text));
            // Skinimage must follow Text as child 1. It is the preview button and holds the track
            // icon.
            Make("Skinimage", track.transform, typeof(Image), typeof(Button));
            return track;
        }).ToArray();
        foreach (var (name, increment) in new[] { ("PreviousTrack", -1), ("NextTrack", 1) })
        {
            var arrow = Add<ObvitorMusicArrow>(name, canvas);
            (arrow.increment, arrow.elements) = (increment, tracks);
        }
        var tabs = new[] { "HintsTab", "MusicsTab" }.Select(name =>
        {
            var tab = Add<Tab>(name, canvas);
            (tab.content, tab.text) = (Make(name + "Content", canvas), Add<Text>(name + "Text", tab.transform));
            return tab;
        }).ToArray();
        (tabs[0].otherTabs, tabs[1].otherTabs) = (new[] { tabs[1] }, new[] { tabs[0] });
        var hintPanel = Make("HintPanel", canvas, typeof(CanvasGroup));
        var close = Add<CloseHintPanel>("CloseHint", hintPanel.transform, typeof(Button));
        // The listener closes the panel through its own CanvasGroup.
        close.GetComponent<Button>().onClick.AddListener(() => close.Close(hintPanel.GetComponent<CanvasGroup>()));
    }

    static void Languages()
    {
        var canvas = Canvas();
        var parent = Add<RadioButtonsParent>("Languages", canvas);
        // This order fixes the radio indices. The tests expect english first and german at 3.
        parent.childs = new[] { "english", "french", "arabic", "german", "spanish" }
            .Select(name => Add<RadioButton>(name, canvas, typeof(Image), typeof(Button))).ToArray();
        foreach (var radio in parent.childs)
            (radio.buttons, radio.on, radio.off) = (parent.childs.Select(c => c.GetComponent<Button>()).ToArray(), new Sprite { name = "on" }, new Sprite { name = "off" });
        Add<LanguageChanger>("Changer", canvas).lang = parent;
        Add<Text>("Label", canvas, typeof(TextTranslator)).text = "Level 3";
        // The start alignment is set so the change made by the Arabic layout can be observed.
        Find("Label").GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
        var fixedLabel = Add<Text>("Fixed", canvas, typeof(TextTranslator));
        (fixedLabel.text, fixedLabel.gameObject.tag) = ("Level 3", "AntiTranslate");
    }

    static void DevMenu()
    {
        var canvas = Canvas();
        var menu = Add<DevMenu>("DevMenu", canvas);
        Button("CustomNeutron", canvas, menu.CustomNeutron);
        Button("AppInfo", canvas, menu.AppInfo);
        Button("ResourceViewer", canvas, menu.ResourceViewer);
    }

    /// <summary>
    /// Returns the same object, so it can wrap a Make call inline.
    /// </summary>
    static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Adds the components to a host prefab that level code instantiates.
    /// </summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        var prefab = EngineHost.Prefab(name);
        foreach (var type in components) prefab.AddComponent(type);
        return prefab;
    }

    static void Login()
    {
        var canvas = Canvas();
        var page = Add<LoginPage>("LoginPage", canvas);
        page.username = Add<InputField>("Username", canvas);
        page.password = Add<InputField>("Password", canvas);
        // The wrong-password text starts hidden.
        page.falsePasswordText = Inactive(Make("FalsePassword", canvas, typeof(Text)));
        Button("Login", canvas, page.Login);
        Button("Register", canvas, page.LoadRegisterScene);
    }

    static void RegisterPage()
    {
        var canvas = Canvas();
        var page = Add<RegisterPage>("RegisterPage", canvas);
        page.email = Add<InputField>("Email", canvas);
        page.username = Add<InputField>("Username", canvas);
        page.password = Add<InputField>("Password", canvas);
        page.falsePasswordText = Inactive(Make("FalsePassword", canvas, typeof(Text)));
        Button("Register", canvas, page.Register);
    }

    static void Account()
    {
        var canvas = Canvas();
        var account = Add<TalmeroAccountCanvas>("Account", canvas);
        account.pseudo = Add<Text>("Pseudo", canvas);
        account.avatar = Add<Image>("Avatar", canvas);
        account.giftButton = Button("Gift", canvas);
        account.giftField = Add<InputField>("GiftField", canvas);
        account.errorText = Add<Text>("GiftMessage", canvas);
        account.premiumButton = Button("Premium", canvas, account.Premium);
        Button("Disconnect", canvas, account.Disconnect);
        Button("ManageAccount", canvas, account.ManageAccount);
    }

    static void EnablePremium()
    {
        var canvas = Canvas();
        var page = Add<EnablePremiumCanvas>("EnablePremium", canvas);
        page.premiumCode = Add<InputField>("Code", canvas);
        page.incorrectCode = Inactive(Make("IncorrectCode", canvas, typeof(Text))).GetComponent<Text>();
        Button("Enable", canvas, page.EnableCode);
        Button("GetCode", canvas, page.GetCode);
    }

    static void Map()
    {
        var canvas = Canvas();
        // Levels sits at the root, outside the canvas.
        Make("Levels", null, typeof(NounCampagne), typeof(NounPairMatch));
        // Fifteen buttons named Level0 to Level14, each with a Text child and three star images.
        var buttons = Enumerable.Range(0, 15).Select(i =>
        {
            var button = Add<NounLevelButton>("Level" + i, canvas, typeof(Image), typeof(Button), typeof(CanvasGroup), typeof(Animator));
            Make("Text", button.transform, typeof(Text));
            foreach (var child in new[] { "Star1", "Star2", "Star3" }) Make(child, button.transform, typeof(Image));
            return button;
        }).ToArray();
        foreach (var (name, direction) in new[] { ("Right", NounFlecheMap.Direction.Droite), ("Left", NounFlecheMap.Direction.Gauche) })
        {
            var arrow = Add<NounFlecheMap>(name, canvas, typeof(Image), typeof(Button));
            arrow.direction = direction;
            arrow.levelsButtons = buttons;
        }
    }

    static void Level()
    {
        var canvas = Canvas();
        // The manager goes on the existing Main Camera. Without that object, Find returns null and
        // this line throws.
        var m = GameObject.Find("Main Camera").AddComponent<NounLevelManager>();
        m.canvas = canvas.GetComponent<Canvas>();
        var type0 = Inactive(Make("Type0Content", canvas));
        var type1 = Inactive(Make("Type1Content", canvas));
        // Both type contents start inactive.
        m.typesContents = new[] { type0, type1 };
        m.toMemorizeParent = Make("ToMemorize", canvas);
        m.toPlayParent = Make("ToPlay", type0.transform);
        m.pairsParent = Make("Pairs", type1.transform);

        m.cardToMemorizePrefab = Prefab("CardToMemorize", typeof(CaseToMemorize));
        Make("Text", m.cardToMemorizePrefab.transform, typeof(Text));
        m.fixedCardPrefab = Prefab("FixedCard", typeof(FixedCase));
        m.emptySlotPrefab = Prefab("Slot", typeof(DragSlot));
        Make("Text", m.emptySlotPrefab.transform, typeof(Text));
        m.userCardPrefab = Prefab("Card", typeof(DragCard));
        m.hieroglyphicPair = Prefab("PairHieroglyphic", typeof(Image), typeof(PairHieroglyphic));
        m.textPair = Prefab("PairText", typeof(Image), typeof(PairText));
        Make("Text", m.textPair.transform, typeof(Text));
        // These prefabs get an Image after any Text, so on CardToMemorize the Image is child 1.
        foreach (var prefab in new[] { m.cardToMemorizePrefab, m.fixedCardPrefab, m.userCardPrefab, m.hieroglyphicPair })
            Make("Image", prefab.transform, typeof(Image));
        // Both pair prefabs share these three sprites.
        var (highlighted, normal, wrong) = (new Sprite { name = "highlighted" }, new Sprite { name = "normal" }, new Sprite { name = "wrong" });
        var glyph = m.hieroglyphicPair.GetComponent<PairHieroglyphic>();
        (glyph.highlighted, glyph.normal, glyph.wrong) = (highlighted, normal, wrong);
        var pairText = m.textPair.GetComponent<PairText>();
        (pairText.highlighted, pairText.normal, pairText.wrong) = (highlighted, normal, wrong);

        // The pause panel reuses WinMenu for its Continue and Replay buttons.
        var pause = Make("PausePanel", canvas, typeof(PanelTransitions), typeof(WinMenu));
        m.pausePanel = pause;
        Button("Continue", pause.transform, pause.GetComponent<WinMenu>().Continue);
        Button("Replay", pause.transform, pause.GetComponent<WinMenu>().Replay);
        var skip = Add<SkipButton>("Skip", pause.transform, typeof(Image), typeof(Button), typeof(CanvasGroup));
        skip.coinIcon = Make("CoinIcon", skip.transform);
        skip.adIcon = Make("AdIcon", skip.transform);
        m.skipButton = skip.GetComponent<Button>();
        var win = Inactive(Make("WinPanel", canvas, typeof(WinMenu)));
        m.winPanel = win;
        foreach (var text in new[] { "Time", "Moves", "Score", "CoinsText", "BestScore" }) Make(text, win.transform, typeof(Text));
        foreach (var star in new[] { "Star1", "Star2", "Star3" }) Make(star, win.transform, typeof(Image));
        var winMenu = win.GetComponent<WinMenu>();
        Button("Replay", win.transform, winMenu.Replay);
        Button("Menu", win.transform, winMenu.Menu);
        Button("Play", win.transform, winMenu.Play);
        m.nextLevelButton = Button("NextLevel", win.transform);
        m.spinnerPanel = Make("Spinner", canvas);

        // The four slider cards sit 200 apart on x, from -200 to 400, all at y 500.
        var slider = new[] { ("CLeft", -200), ("CPrim", 0), ("CRight", 200), ("CM", 400) }.Select(c =>
        {
            var card = Make(c.Item1, type0.transform, typeof(Image), typeof(Button), typeof(CanvasGroup));
            card.transform.localPosition = new Vector3(c.Item2, 500, 0);
            Make("Image", card.transform, typeof(Image));
            return card;
        }).ToArray();
        (m.cLeft, m.cPrim, m.cRight, m.cM) = (slider[0], slider[1], slider[2], slider[3]);
        Button("Submit", type0.transform, m.Submit);
        m.toast = Inactive(Make("Toast", canvas));
        m.hints = Make("Hints", canvas);
        Make("OneCase", m.hints.transform, typeof(OneCaseHintButton));
        Make("CleanCards", m.hints.transform, typeof(CleanCardsHintButton));
        Make("ShowText", m.hints.transform, typeof(ShowTextHintButton));
        m.task = Add<Text>("Task", canvas, typeof(TextTranslator));
        // Found by its LevelText tag.
        Make("LevelText", canvas, typeof(Text)).tag = "LevelText";

        m.tutoParent = Make("Tutorials", canvas);
        var pairMatch = Prefab("TutoPairMatch");
        var panel2 = Add<Tuto1Panel2>("Panel2", pairMatch.transform);
        panel2.panel3 = Inactive(Make("Panel3", pairMatch.transform));
        panel2.arrowsPrefab = Prefab("Arrows");
        var level1 = Prefab("TutoLevel1");
        var panel4 = Add<Tuto2Panel4>("Panel4", level1.transform);
        var panel5 = Add<Tuto2Panel5>("Panel5", level1.transform);
        // Panel5 starts hidden, and Panel6 below does too.
        panel4.panel5 = Inactive(panel5.gameObject);
        panel5.panel6 = Inactive(Make("Panel6", level1.transform));
        m.tutorialsPrefabs = new[] { pairMatch, level1, Prefab("TutoLevel5") };

        Make("Warning", null, typeof(AudioSource));
        Make("Clic", null, typeof(AudioSource));
        Make("Timer", canvas, typeof(Text), typeof(Timer));
        Add<GamePause>("GamePause", canvas).pausePanel = pause;
        Make("Return", canvas, typeof(Image), typeof(Button), typeof(ReturnButton));
        // The music player sits at the root, outside the canvas. The music test expects one
        // looping source to last across level loads.
        Make("MusicPlayer", null, typeof(MusicPlayer));
        var scoreboard = Add<Noun.Scoreboard>("Scoreboard", canvas);
        scoreboard.scrollLeaderboard = Inactive(Make("Leaderboard", canvas));
        // Three inactive rows, each holding Avatar, Pseudo and Score as children 0 to 2. The
        // leaderboard test reads them by index and expects Row2 to stay hidden.
        scoreboard.leaderboardElements = Enumerable.Range(0, 3).Select(i =>
        {
            var row = Inactive(Make("Row" + i, scoreboard.scrollLeaderboard.transform));
            Make("Avatar", row.transform, typeof(Image));
            Make("Pseudo", row.transform, typeof(Text));
            Make("Score", row.transform, typeof(Text));
            return row;
        }).ToArray();
        Button("ShowScoreboard", canvas, scoreboard.ShowScoreboard);
    }
}
