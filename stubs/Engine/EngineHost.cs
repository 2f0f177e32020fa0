// Stand-in host of the headless Unity engine: the small API that the start program and the tests use to build scenes, run frames and feed input; not Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using DG.Tweening;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static List<string> Output { get; } = new List<string>();
        public static bool Quit => Player.quit;

        public static string PrefsFile
        {
            get { return PlayerPrefs.File; }
            set { PlayerPrefs.File = value; }
        }

        public static void Print(string line)
        {
            Console.WriteLine(line);
            Output.Add(line);
        }

        public static void RegisterScene(int buildIndex, Action build) => Player.scenes[buildIndex] = build;

        public static void Later(Action action)
        {
            lock (Player.later)
            {
                Player.later.Add(action);
            }
        }

        public static void Reset(params Assembly[] resetStatics)
        {
            Player.Clear();
            DOTween.tweens.Clear();
            Output.Clear();
            PlayerPrefs.Clear();
            // Screen size, reachability and version are set to fixed values here, whereas Unity
            // reports them from the device, the window and the player settings.
            Screen.width = 1080;
            Screen.height = 1920;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.version = "1.0";
            Application.targetFrameRate = -1;
            Social.Active = null;
            // Every reset seeds Random with 0, so each run draws the same numbers; Unity seeds it
            // differently on each launch.
            Random.InitState(0);
            foreach (Assembly asm in resetStatics)
            {
                foreach (Type type in asm.GetTypes())
                {
                    for (Type t = type; t != null && !type.ContainsGenericParameters; t = t.BaseType)
                    {
                        if (t == type || t.IsConstructedGenericType)
                        {
                            ClearStatics(t);
                        }
                    }
                }
            }
        }

        private static void ClearStatics(Type t)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsLiteral && !f.IsInitOnly)
                {
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
            }
        }

        public static void Start(int buildIndex)
        {
            Player.scheduler.Run(() =>
            {
                Player.LoadScene(buildIndex);
                Player.FlushDestroys();
            });
        }

        public static void Run(float seconds)
        {
            try
            {
                int frames = (int)Math.Round(seconds / Player.Dt);
                for (int i = 0; i < frames && !Player.quit; i++)
                {
                    Player.scheduler.Run(Player.Frame);
                }
            }
            finally
            {
                PlayerPrefs.Save();
            }
        }

        public static void Key(KeyCode key) => Player.keysPending.Add(key);

        public static void Pause(float seconds)
        {
            Player.scheduler.Run(() =>
            {
                Player.Broadcast(m => m.Pause, true);
                Player.Broadcast(m => m.Focus, false);
                Player.paused += seconds;
                Player.Broadcast(m => m.Pause, false);
                Player.Broadcast(m => m.Focus, true);
            });
        }

        public static GameObject Find(string name, bool includeInactive = false) => Player.Hierarchy(includeInactive).Find(g => g.name == name);

        private static GameObject Target(string name) => Find(name) ?? throw new InvalidOperationException("no active object named " + name);

        /// <summary>
        /// Every simulated pointer event starts with both position and press position at the screen
        /// centre, whatever object it targets, whereas Unity's events carry the real touch
        /// position. So a Drag of dx ends with position.x minus pressPosition.x equal to dx.
        /// </summary>
        private static PointerEventData Pointer()
        {
            var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            return new PointerEventData { position = centre, pressPosition = centre };
        }

        private static void Bubble<T>(GameObject go, Action<T> call)
        {
            for (Transform t = go.transform; t != null; t = t.parentT)
            {
                List<T> handlers = t.go.components.Where(c => c is T && (!(c is Behaviour b) || b.enabled)).Cast<T>().ToList();
                if (handlers.Count > 0)
                {
                    handlers.ForEach(call);
                    return;
                }
            }
        }

        public static void PointerDown(string name)
        {
            GameObject go = Target(name);
            Player.scheduler.Run(() => Bubble<IPointerDownHandler>(go, h => h.OnPointerDown(Pointer())));
        }

        public static void PointerUp(string name)
        {
            GameObject go = Target(name);
            Player.scheduler.Run(() => Bubble<IPointerUpHandler>(go, h => h.OnPointerUp(Pointer())));
        }

        public static void Click(string name)
        {
            GameObject go = Target(name);
            Player.scheduler.Run(() =>
            {
                PointerEventData data = Pointer();
                Bubble<IPointerDownHandler>(go, h => h.OnPointerDown(data));
                Bubble<IPointerUpHandler>(go, h => h.OnPointerUp(data));
                Bubble<IPointerClickHandler>(go, h => h.OnPointerClick(data));
                for (Transform t = go.transform; t != null; t = t.parentT)
                {
                    Button b = t.go.GetComponent<Button>();
                    if (b != null)
                    {
                        if (b.interactable && b.isActiveAndEnabled)
                        {
                            b.onClick.Invoke();
                        }
                        return;
                    }
                }
            });
        }

        public static void Drag(string name, float dx)
        {
            GameObject go = Target(name);
            PointerEventData data = Pointer();
            Player.scheduler.Run(() => Bubble<IBeginDragHandler>(go, h => h.OnBeginDrag(data)));
            for (int i = 0; i < 10 && !Player.quit; i++)
            {
                Player.scheduler.Run(() =>
                {
                    data.delta = new Vector2(dx / 10, 0);
                    data.position += data.delta;
                    Bubble<IDragHandler>(go, h => h.OnDrag(data));
                });
                Player.scheduler.Run(Player.Frame);
            }
            Player.scheduler.Run(() => Bubble<IEndDragHandler>(go, h => h.OnEndDrag(data)));
        }

        public static string DumpScreen()
        {
            var sb = new StringBuilder();
            foreach (GameObject go in Player.Hierarchy(false))
            {
                // What is scaled to nothing or faded out is not on screen.
                Vector3 scale = go.transform.lossyScale;
                if (scale.x == 0 || scale.y == 0)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    string text = c is Text x && x.enabled && x.color.a > 0 ? x.text : c is TMP_Text m && m.enabled && m.color.a > 0 ? m.text : (c as TextMesh)?.text;
                    if (!string.IsNullOrEmpty(text))
                    {
                        sb.Append(go.name).Append(": ").Append(text.Replace("\r", "").Replace("\n", "\\n")).Append('\n');
                        break;
                    }
                }
                Button b = go.GetComponent<Button>();
                if (b != null && b.enabled && b.interactable)
                {
                    sb.Append('[').Append(go.name).Append("]\n");
                }
            }
            return sb.ToString();
        }
    }
}
