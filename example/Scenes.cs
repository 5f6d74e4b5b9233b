// The engine's part that scene files play in Unity: the build's list of scenes, and the objects of the
// main menu that its scripts look up. Other scenes are laid out by whoever adds them to Layouts.
using System;
using System.Collections.Generic;
using DevMode;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace Example
{
    public static class Scenes
    {
        public static readonly string[] Names =
        {
            "Mainmenu", "PlayModes", "About", "ObvitorPage", "LanguageChanger", "Dictionnary", "NounLevelsMap", "NounLevel",
            "Login", "Register", "TalmeroAccount", "EnablePremium", "Error", "DevMenu", "CustomNounLevel", "AppInfo", "ResourceViewer"
        };

        /// <summary>
        /// PlayModes gets the main menu's layout. A scene missing here loads with no objects.
        /// </summary>
        public static readonly Dictionary<string, Action> Layouts = new() { ["Mainmenu"] = MainMenu, ["PlayModes"] = MainMenu };

        public static void Boot() => EngineHost.Boot((scene, _) =>
        {
            if (Layouts.TryGetValue(scene.name, out var layout)) layout();
        }, Names);

        /// <summary>An object under parent (a prefab's part when parent is one) with the given components.</summary>
        public static GameObject Make(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name);
            // false keeps the new object's zero local position, so it sits at its parent's origin.
            go.transform.SetParent(parent, false);
            foreach (var type in components) go.AddComponent(type);
            return go;
        }

        public static T Add<T>(string name, Transform parent, params Type[] more) where T : Component
        {
            var go = Make(name, parent, more);
            // A T already attached through more, or through a component they require, is reused
            // rather than added twice.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>The main camera and the canvas every scene has.</summary>
        public static Transform Canvas()
        {
            // Tagged so lookups by the MainCamera tag find it.
            Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
            return Make("Canvas", null, typeof(Canvas)).transform;
        }

        /// <summary>A button under parent whose click calls action.</summary>
        public static Button Button(string name, Transform parent, UnityAction action = null)
        {
            var button = Add<Button>(name, parent, typeof(Image));
            if (action != null) button.onClick.AddListener(action);
            return button;
        }

        public static void MainMenu()
        {
            var canvas = Canvas();
            var menu = Add<MainMenu>("MainMenu", canvas);
            foreach (var action in new[] { "Play", "About", "Obvitor", "ChangeLanguage", "Dictionnary", "PlayClassic", "PlayPairMatch", "TalmeroAccount", "Docs", "PlayDaily" })
                Button(action, canvas, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), menu, action));
            Make("Text", Make("Coins", canvas, typeof(Coins)).transform, typeof(Text));
            Make("VersionText", canvas, typeof(Text), typeof(VersionText));
            var background = Add<BackgroundImage>("BackgroundImage", canvas, typeof(Image));
            background.background = background.GetComponent<Image>();
            Make("PremiumText", canvas, typeof(Text)).GetComponent<Text>().text = "Premium";
            Make("TextureCache", null, typeof(TextureCache));
            Make("MusicPlayer", null, typeof(MusicPlayer));
            var animation = Add<MenuAnimation>("MenuAnimation", canvas);
            animation.elements = new[] { Add<PlayableDirector>("Logo", animation.transform), Add<PlayableDirector>("Buttons", animation.transform) };
            Add<MainMenuDevMode>("MainMenuDevMode", canvas).button = Button("DevMenu", canvas);
            // A prefab gets no Awake or Start and is not found by lookups. Its buttons, parented
            // to it, become prefab parts too.
            var update = EngineHost.Prefab("UpdatePanel");
            update.AddComponent<CanvasGroup>();
            Button("UPDATE", update.transform);
            Button("IGNORE", update.transform);
            Add<Autoupdate>("Autoupdate", null).updatePrefab = update;
            var ads = EngineHost.Prefab("AdManager");
            ads.AddComponent<AdManager>();
            Add<Instantinater>("Instantinater", null).prefab = ads;
        }
    }
}
