// Stand-in for the Unity engine's UI, events, event system, navigation mesh, analytics and web
// request parts that the scripts call; plain behaviour, no rendering.
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    // A real HTTP GET through HttpClient, which honours the proxy setting.
    public class WWW
    {
        readonly Task<string> request;
        public WWW(string url) { request = Get(url); }
        static async Task<string> Get(string url)
        {
            using var client = new HttpClient();
            return await client.GetStringAsync(url);
        }
        public bool isDone => request.IsCompleted;
        public string error => request.IsFaulted ? request.Exception.InnerException.Message : null;
        public string text => request.IsCompletedSuccessfully ? request.Result : "";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class EventSystem : MonoBehaviour
    {
        static EventSystem made;
        // Made with the scene's first use, as a scene would hold one.
        public static EventSystem current => made != null ? made : made = new GameObject("EventSystem").AddComponent<EventSystem>();
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) => currentSelectedGameObject = selected;
    }
}

namespace UnityEngine.UI
{
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };
        public void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        public float value, minValue, maxValue = 1;
    }

    public class InputField : Selectable
    {
        public bool isFocused { get; private set; }
        public void ActivateInputField() => isFocused = true;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour { }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition;
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    // No navigation mesh is baked here: every point lies on it and a path is a straight line.
    public static class NavMesh
    {
        public const int AllAreas = -1;
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            return true;
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class DataPrivacy
    {
        public class OptOutStatus
        {
            public bool optOut, analyticsEnabled, deviceStatsEnabled, limitUserTracking, performanceReportingEnabled;
        }

        // There is no analytics service: the status last set is kept for the host to read.
        public static OptOutStatus status { get; private set; }
        public static void SetOptout(OptOutStatus optOutStatus) => status = optOutStatus;
    }
}

namespace UnityEngine.Networking
{
    // The scripts name this namespace; nothing in it is called.
    class Unused { }
}
