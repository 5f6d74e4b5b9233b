// Stand-in for the Unity engine's UI, events, event systems and scene manager (UnityEngine.UI,
// UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.SceneManagement). The host sends pointer
// events by calling the handlers.
using System;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        protected Delegate Calls;

        public void RemoveAllListeners() => Calls = null;
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Calls = Delegate.Combine(Calls, call);

        public void Invoke() => (Calls as UnityAction)?.Invoke();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Calls = Delegate.Combine(Calls, call);

        public void Invoke(T0 arg0) => (Calls as UnityAction<T0>)?.Invoke(arg0);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public GameObject pointerDrag { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler
    {
        void OnDrop(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public TextAnchor alignment;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float alphaHitTestMinimumThreshold;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public Events.UnityEvent onClick = new();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        public Events.UnityEvent<string> onValueChanged = new();

        public string text
        {
            get => m_Text;
            set
            {
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public readonly struct Scene
    {
        public Scene(int buildIndex, string name)
        {
            this.buildIndex = buildIndex;
            this.name = name;
        }

        public int buildIndex { get; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void RaiseSceneLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);

        internal static void ClearSceneLoaded() => sceneLoaded = null;

        public static Scene GetActiveScene() => EngineHost.ActiveScene;

        public static void LoadScene(int sceneBuildIndex) => EngineHost.LoadScene(sceneBuildIndex);

        public static void LoadScene(string sceneName) => LoadScene(Array.IndexOf(EngineHost.SceneNames, sceneName));

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(sceneBuildIndex);
            var frame = EngineHost.FrameCount;
            return new AsyncOperation { finished = () => EngineHost.FrameCount > frame };
        }
    }
}
