// The example host: Unity's part and no more. It loads a scene as its scene file would (the
// objects the code finds by name, one object per serialized field, the list prefabs), calls
// Start and Update, lays the lists out, and passes the user's taps and settings as steps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
	public class Host
	{
		// The scenes the code loads, each with the manager its scene holds.
		static readonly Dictionary<string, Type> scenes = new Dictionary<string, Type> {
			{ "Title", typeof(TitleMgr) }, { "camp", typeof(SocialConnector.campMgr) },
			{ "party", typeof(partyMgr) }, { "equip", typeof(equipMgr) }, { "trophy", typeof(trophyMgr) },
			{ "config", typeof(configMgr) }, { "stageselect", typeof(stageselectMgr) },
			{ "shop", typeof(shopMgr) }, { "vsmode", typeof(vsmodeMgr) }, { "Main", typeof(GameMgr) },
		};
		// Scenes of the game that this program does not have.
		static readonly string[] absent = { "hkselect", "vsselect" };
		// Lengths of the arrays in the scene files; other arrays are 12 long, sprite arrays 128.
		static readonly Dictionary<string, int> lengths = new Dictionary<string, int> {
			{ "partyArr", 3 }, { "enemyArr", 6 }, { "enemyIArr", 6 },
		};
		// The list containers, laid out by their layout groups.
		static readonly string[] lists = { "slist", "tlist", "plist", "elist" };
		static readonly string[] numberPrefabs = { "TextPrefab", "TextPrefab2", "TextPrefab3" };
		// The list prefabs: the children and components that the managers look up.
		static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>> {
			{ "stagelistprefab", p => {
				p.AddComponent<ButtonP>();
				Child(p, "Text", typeof(Text));
				foreach (string n in new[] { "n2", "n3", "n4", "n5" }) Child(p, n, typeof(Image));
				Child(Child(p, "char", null), "Image", typeof(Image));
			} },
			{ "listparts", p => { Child(p, "title", typeof(Text)); Child(p, "detail", typeof(Text)); } },
			{ "partylistprefab", p => {
				p.AddComponent<Image>();
				p.AddComponent<ButtonAction>();
				Child(p, "name", typeof(Text));
				Child(p, "detail", typeof(Text));
				Child(Child(p, "icon", null), "Image", typeof(Image));
			} },
			{ "equiplistprefab", p => {
				p.AddComponent<Image>();
				p.AddComponent<ButtonP>();
				p.AddComponent<ViewRectObserveComponent>();
				Child(p, "Text", typeof(Text));
				Child(p, "Image", typeof(Image));
				Child(p, "lock", typeof(Image));
			} },
			{ "TextPrefab", p => p.AddComponent<Text>() },
			{ "TextPrefab2", p => p.AddComponent<Text>() },
			{ "TextPrefab3", p => p.AddComponent<Text>() },
		};
		const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

		public string Scene;
		public MonoBehaviour Manager;
		// The step being run (null once all have run).
		public string Current;
		// The scenes loaded in order, and what the host noticed (a scene it lacks).
		public readonly List<string> Loaded = new List<string>();
		public readonly List<string> Notes = new List<string>();
		// The numbers shown during the frames: each clone of a number prefab once, as first seen.
		public readonly List<string> Numbers = new List<string>();
		readonly HashSet<GameObject> seenNumbers = new HashSet<GameObject>();
		readonly HashSet<Component> started = new HashSet<Component>();
		// The scene's objects by field name (array elements as name[i]).
		readonly List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>>();

		/// <summary>Boots, goes to the scene named first (if any), runs the steps; prints nothing.</summary>
		public static Host Run(params string[] args)
		{
			return new Host().Go(args);
		}

		public Host Go(string[] args)
		{
			GameObject.all.Clear();
			SceneManager.requested = null;
			Load("Title");
			Settle();
			int first = args.Length > 0 && IsScene(args[0]) ? 1 : 0;
			if (first == 1 && args[0] != "Title")
			{
				SceneManager.requested = args[0];
				Settle();
			}
			foreach (string s in args.Skip(first)) Step(Current = s);
			Current = null;
			return this;
		}

		public static bool IsScene(string name)
		{
			return scenes.ContainsKey(name) || absent.Contains(name) || Component(name) != null;
		}

		static Type Component(string name)
		{
			return typeof(functions).Assembly.GetTypes().FirstOrDefault(t =>
				(t.Name == name || t.FullName == name) && typeof(MonoBehaviour).IsAssignableFrom(t));
		}

		// ---- scenes ----

		void Load(string name)
		{
			Type type = scenes.TryGetValue(name, out Type t) ? t : absent.Contains(name) ? null : Component(name);
			if (type == null)
			{
				// Unity refuses a scene that is not in the build and stays where it is.
				Notes.Add("scene " + name + " is not in this program (stayed in " + Scene + ")");
				return;
			}
			foreach (GameObject go in GameObject.all.Where(g => !g.keepOnLoad).ToList())
			{
				foreach (Component c in Components(go)) Call(c, "OnDestroy");
			}
			foreach (GameObject go in GameObject.all.Where(g => !g.keepOnLoad && g.transform.parent == null).ToList()) UnityEngine.Object.Destroy(go);
			GameObject.all.RemoveAll(g => !g.keepOnLoad);
			started.RemoveWhere(c => !GameObject.all.Contains(c.gameObject));
			fields.Clear();
			Scene = name;
			Loaded.Add(name);
			Setup(type);
			Frame();
		}

		void Settle()
		{
			while (SceneManager.requested != null)
			{
				string name = SceneManager.requested;
				SceneManager.requested = null;
				Load(name);
			}
		}

		void Setup(Type type)
		{
			// The objects the code finds by name.
			Make("lvText", typeof(Text));
			Make("expText", typeof(Text));
			Make("Sliderexp", typeof(Slider));
			Make("moneyText", typeof(Text));
			Make("hartText", typeof(Text));
			if (!GameObject.all.Any(g => g.keepOnLoad && g.name == "MainSound")) Make("MainSound", typeof(AudioSource));
			Child(new GameObject("sortbutton"), "Text", typeof(Text));
			Child(Child(new GameObject("overlay3"), "inner", null), "detail", typeof(Text));
			// The manager, and an object for each serialized field of a Unity type.
			Manager = (MonoBehaviour)new GameObject(type.Name).AddComponent(type);
			for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Members))
				{
					if (f.IsStatic || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
					Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
					if (!typeof(UnityEngine.Object).IsAssignableFrom(e)) continue;
					if (f.FieldType.IsArray)
					{
						int n = e == typeof(Sprite) ? 128 : lengths.TryGetValue(f.Name, out int l) ? l : 12;
						Array a = Array.CreateInstance(e, n);
						for (int i = 0; i < n; i++) a.SetValue(Build(f.Name, f.Name + "[" + i + "]", e), i);
						f.SetValue(Manager, a);
					}
					else
					{
						f.SetValue(Manager, Build(f.Name, f.Name, e));
					}
				}
			}
			// The party slots are the first three presses of the party screen.
			for (int i = 1; i <= 3; i++)
			{
				if (Field("index" + i) is ButtonAction b) b.index = i - 1;
			}
			// The equipment list scrolls inside pelist, seen through a viewport about six rows high.
			if (Field("pelist") is GameObject pe && Field("elist") is GameObject el)
			{
				pe.AddComponent<ScrollRect>();
				el.transform.SetParent(pe.transform, false);
			}
			// Overlay panels wait off screen, ovlN at 800*N up, where their hide methods put them back.
			foreach (KeyValuePair<string, object> kv in fields)
			{
				if (kv.Value is RectTransform r && kv.Key.StartsWith("ovl") && int.TryParse(kv.Key.Substring(3), out int n))
				{
					r.localPosition = new Vector3(0f, 800f * n, 0f);
				}
			}
			if (Field("_targetViewRect") is RectTransform view)
			{
				view.sizeDelta = new Vector2(600f, 600f);
				view.localPosition = new Vector3(0f, -300f, 0f);
			}
		}

		object Build(string field, string name, Type t)
		{
			object o;
			if (t == typeof(GameObject))
			{
				GameObject go = new GameObject(name);
				if (prefabs.TryGetValue(field, out Action<GameObject> make))
				{
					// A prefab is an asset, not a scene object: Find never sees it.
					make(go);
					Unregister(go);
				}
				else if (field == "partyArr" || field == "enemyArr")
				{
					go.AddComponent(field == "partyArr" ? typeof(Party) : typeof(Enemy));
				}
				o = go;
			}
			else if (typeof(Transform).IsAssignableFrom(t))
			{
				o = new GameObject(name).transform;
			}
			else if (typeof(Component).IsAssignableFrom(t))
			{
				o = new GameObject(name).AddComponent(t);
			}
			else
			{
				UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(t);
				asset.name = name;
				return asset;
			}
			fields.Add(new KeyValuePair<string, object>(name, o));
			return o;
		}

		static GameObject Make(string name, Type component)
		{
			GameObject go = new GameObject(name);
			if (component != null) go.AddComponent(component);
			return go;
		}

		static GameObject Child(GameObject parent, string name, Type component)
		{
			GameObject go = Make(name, component);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		static void Unregister(GameObject go)
		{
			GameObject.all.Remove(go);
			for (int i = 0; i < go.transform.childCount; i++) Unregister(go.transform.GetChild(i).gameObject);
		}

		object Field(string name)
		{
			return fields.FirstOrDefault(kv => kv.Key == name).Value;
		}

		// ---- frames ----

		static List<Component> Components(GameObject go)
		{
			return go.GetComponents<Component>().ToList();
		}

		static List<MonoBehaviour> Live()
		{
			return GameObject.all.ToList().Where(g => g.activeInHierarchy)
				.SelectMany(Components).OfType<MonoBehaviour>().Where(m => m.enabled).ToList();
		}

		// One frame: Start for what has not started, then Update for everything live.
		void Frame()
		{
			Time.deltaTime = 1f / 60f;
			for (List<MonoBehaviour> todo = Pending(); todo.Count > 0; todo = Pending())
			{
				foreach (MonoBehaviour m in todo) if (started.Add(m)) Call(m, "Start");
			}
			Layout();
			foreach (MonoBehaviour m in Live().Where(started.Contains).ToList()) Call(m, "Update");
			Layout();
			foreach (string p in numberPrefabs)
			{
				foreach (GameObject go in GameObject.all.Where(g => g.name == p + "(Clone)" && seenNumbers.Add(g)).ToList())
				{
					Numbers.Add(go.GetComponent<Text>()?.text);
				}
			}
		}

		List<MonoBehaviour> Pending()
		{
			return Live().Where(m => !started.Contains(m)).ToList();
		}

		static void Call(object target, string method)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(method, Members & ~BindingFlags.Static, null, Type.EmptyTypes, null);
				if (m != null)
				{
					Invoke(m, target, new object[0]);
					return;
				}
			}
		}

		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		// The layout groups: rows in a column, 100 high; a scrolled list moves its content up.
		void Layout()
		{
			foreach (string name in lists)
			{
				if (!(Field(name) is GameObject list)) continue;
				List<Transform> rows = Rows(list);
				for (int k = 0; k < rows.Count; k++)
				{
					rows[k].localPosition = new Vector3(0f, -50f - 100f * k, 0f);
					((RectTransform)rows[k]).sizeDelta = new Vector2(600f, 100f);
				}
				((RectTransform)list.transform).sizeDelta = new Vector2(600f, 100f * rows.Count);
				ScrollRect sr = list.transform.parent?.gameObject.GetComponent<ScrollRect>();
				if (sr != null)
				{
					float scroll = Math.Max(0f, 100f * rows.Count - 600f);
					list.transform.localPosition = new Vector3(0f, (1f - sr.verticalNormalizedPosition) * scroll, 0f);
				}
			}
		}

		static List<Transform> Rows(GameObject list)
		{
			return Enumerable.Range(0, list.transform.childCount).Select(list.transform.GetChild)
				.Where(t => t.gameObject.activeSelf).ToList();
		}

		// ---- steps ----

		/// <summary>Runs one step, then one frame (or the scene the step loaded).</summary>
		public void Step(string step)
		{
			string[] kv = step.Split(new[] { ':' }, 2);
			string[] args = kv.Length > 1 ? kv[1].Split(',') : new string[0];
			if (kv[0] == "frames")
			{
				for (int i = int.Parse(args[0]); i > 0; i--)
				{
					Frame();
					Settle();
				}
				return;
			}
			if (kv[0] == "watchad")
			{
				GoogleMobileAds.Api.RewardBasedVideoAd.Instance.Play();
			}
			else if (kv[0] == "tap" || kv[0] == "hold")
			{
				Press(int.Parse(args[0]), kv[0] == "hold");
			}
			else if (step.Contains("="))
			{
				int eq = step.IndexOf('=');
				Set(step.Substring(0, eq), step.Substring(eq + 1));
			}
			else
			{
				CallManager(kv[0], args);
			}
			if (SceneManager.requested != null) Settle();
			else Frame();
		}

		void Press(int index, bool hold)
		{
			foreach (MonoBehaviour m in Live())
			{
				if (m is ButtonP p && p.index == index)
				{
					p.onclick();
					return;
				}
				if (m is ButtonAction a && a.index == index)
				{
					a.OnPointerDown();
					int frames = hold ? 36 : 1;
					for (int i = 0; i < frames; i++) Frame();
					a.OnPointerUp();
					return;
				}
			}
			throw new ArgumentException("no row or slot with index " + index + " in " + Scene);
		}

		void CallManager(string name, string[] args)
		{
			foreach (MethodInfo m in Manager.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (m.Name != name || ps.Length != args.Length) continue;
				object[] values = new object[ps.Length];
				bool ok = true;
				for (int i = 0; i < ps.Length && ok; i++) ok = TryConvert(args[i], ps[i].ParameterType, out values[i]);
				if (!ok) continue;
				Invoke(m, Manager, values);
				return;
			}
			throw new ArgumentException(Manager.GetType().Name + " has no public method " + name + " taking " + args.Length + " argument(s)");
		}

		static bool TryConvert(string s, Type t, out object value)
		{
			value = null;
			try
			{
				value = Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
				return true;
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
			{
				return false;
			}
		}

		// path=value: a member of the manager, followed by .member and [index] (e.g. bgmslider.value,
		// nowequipitem[12], pelist.ScrollRect.verticalNormalizedPosition).
		void Set(string path, string value)
		{
			string[] parts = path.Split('.');
			object target = Manager;
			for (int i = 0; i < parts.Length - 1; i++) target = Member(target, parts[i], null);
			Member(target, parts[parts.Length - 1], value);
		}

		// Reads the member (or its element); with a value, sets it.
		static object Member(object target, string part, string value)
		{
			int br = part.IndexOf('[');
			string name = br < 0 ? part : part.Substring(0, br);
			int index = br < 0 ? -1 : int.Parse(part.Substring(br + 1).TrimEnd(']'));
			if (target is GameObject go && Components(go).FirstOrDefault(c => c.GetType().Name == name) is Component comp) return comp;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Members);
				PropertyInfo p = f == null ? t.GetProperty(name, Members) : null;
				if (f == null && p == null) continue;
				Type type = f != null ? f.FieldType : p.PropertyType;
				object current = f != null ? f.GetValue(target) : p.GetValue(target);
				if (index >= 0)
				{
					Array a = (Array)current;
					if (value == null) return a.GetValue(index);
					a.SetValue(ConvertOrThrow(value, a.GetType().GetElementType()), index);
					return null;
				}
				if (value == null) return current;
				if (f != null) f.SetValue(target, ConvertOrThrow(value, type));
				else p.SetValue(target, ConvertOrThrow(value, type));
				return null;
			}
			throw new ArgumentException(target.GetType().Name + " has no member " + name);
		}

		static object ConvertOrThrow(string s, Type t)
		{
			if (TryConvert(s, t, out object v)) return v;
			throw new ArgumentException("'" + s + "' is not a " + t.Name);
		}

		// ---- what the screen shows ----

		/// <summary>A Text's text: a field ("charname1"), a list row ("elist[0]/Text") or a named object ("lvText").</summary>
		public string Text(string path)
		{
			if (Field(path) is Text t) return t.text;
			int br = path.IndexOf('[');
			if (br > 0 && Field(path.Substring(0, br)) is GameObject list)
			{
				int close = path.IndexOf(']');
				Transform row = Rows(list)[int.Parse(path.Substring(br + 1, close - br - 1))];
				string rest = path.Substring(close + 1).TrimStart('/');
				return (rest.Length == 0 ? row : row.Find(rest))?.gameObject.GetComponent<Text>()?.text;
			}
			return GameObject.Find(path)?.GetComponent<Text>()?.text;
		}

		public string Report()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("scene: " + Scene + "   (loaded: " + string.Join(" > ", Loaded) + ")");
			foreach (string n in Notes) sb.AppendLine("note: " + n);
			sb.AppendLine("header: lv " + Text("lvText") + ", exp " + Text("expText") + " (slider " + GameObject.Find("Sliderexp")?.GetComponent<Slider>()?.value
				+ "), money " + Text("moneyText") + ", hearts " + Text("hartText"));
			foreach (string path in new[] { "sortbutton/Text", "overlay3/inner/detail" })
			{
				if (!string.IsNullOrEmpty(Text(path))) sb.AppendLine(path + ": " + Text(path));
			}
			StringBuilder buttons = new StringBuilder(), values = new StringBuilder(), overlays = new StringBuilder();
			sb.AppendLine("texts:");
			foreach (KeyValuePair<string, object> kv in fields)
			{
				bool element = kv.Key.Contains("[");
				switch (kv.Value)
				{
				case Text t: if (!element || t.text.Length > 0) sb.AppendLine("  " + kv.Key + ": " + Oneline(t.text)); break;
				case Button b: buttons.Append(" " + kv.Key + (b.interactable ? "+" : "-")); break;
				case Slider s: values.Append(" " + kv.Key + "=" + s.value); break;
				case Toggle g: values.Append(" " + kv.Key + "=" + g.isOn); break;
				case RectTransform r: overlays.Append(" " + kv.Key + r.localPosition); break;
				}
			}
			foreach (string name in lists)
			{
				if (!(Field(name) is GameObject list)) continue;
				List<Transform> rows = Rows(list);
				sb.AppendLine(name + ": " + rows.Count + " rows");
				for (int k = 0; k < rows.Count; k++)
				{
					Image frame = rows[k].gameObject.GetComponent<Image>();
					if (frame != null && !frame.enabled) sb.AppendLine("  " + name + "[" + k + "]: out of view");
					RowTexts(sb, name + "[" + k + "]", rows[k]);
				}
			}
			if (buttons.Length > 0) sb.AppendLine("buttons (+ interactable):" + buttons);
			if (values.Length > 0) sb.AppendLine("sliders/toggles:" + values);
			if (overlays.Length > 0) sb.AppendLine("overlays:" + overlays);
			if (Manager is GameMgr gm)
			{
				for (int i = 0; i < gm.pstat.Length; i++)
				{
					Pstatus p = gm.pstat[i];
					if (p != null) sb.AppendLine("slot " + i + ": id " + p.id + " lv " + p.lv + " hp " + p.hp + "/" + p.mhp);
				}
			}
			if (Numbers.Count > 0)
			{
				sb.AppendLine("numbers shown: " + Numbers.Count + ": " + string.Join(" ", Numbers.Take(40).Select(Oneline)));
			}
			return sb.ToString();
		}

		static void RowTexts(StringBuilder sb, string path, Transform t)
		{
			Text text = t.gameObject.GetComponent<Text>();
			if (text != null) sb.AppendLine("  " + path + ": " + Oneline(text.text));
			for (int i = 0; i < t.childCount; i++)
			{
				Transform c = t.GetChild(i);
				if (c.gameObject.activeSelf) RowTexts(sb, path + "/" + c.gameObject.name, c);
			}
		}

		static string Oneline(string s)
		{
			return s?.Replace("\n", "\\n");
		}
	}
}
