// Stand-in for Unity's prefab assets: a prefab is a text layout, one object a line, two spaces of
// indent a level, then its components, e.g.
//   HallUI [HallUI]
//     btn_start [Image, Button onClick=BtnClieck(@)]
//     tg_week (off) [Toggle group=tabs on onValueChanged=Changed()]
// A loaded prefab is an asset: it is in no scene and gets no messages until it is instantiated.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace UnityStandIn
{
    public static class Layout
    {
        private static readonly Regex Line = new Regex(@"^(?<indent> *)(?<name>[^\s\[]+)(?<off>\s+\(off\))?\s*(\[(?<components>.*)\])?\s*$");
        private static readonly Regex Call = new Regex(@"^(?<method>\w+)\((?<arg>.*)\)$");
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static bool IsLayout(string text)
        {
            return text.Trim().Length > 0 && !text.StartsWith("\u0089PNG");
        }

        public static GameObject Load(string text)
        {
            List<GameObject> levels = new List<GameObject>();
            List<GameObject> all = new List<GameObject>();
            Dictionary<string, ToggleGroupRef> groups = new Dictionary<string, ToggleGroupRef>();
            foreach (string raw in text.Replace("\r", "").Split('\n'))
            {
                if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                Match m = Line.Match(raw);
                if (!m.Success)
                {
                    throw new FormatException("layout line: " + raw);
                }
                int level = m.Groups["indent"].Length / 2;
                GameObject go = new GameObject(m.Groups["name"].Value, true);
                go.transform.ReplaceWith(new RectTransform());
                go.active = !m.Groups["off"].Success;
                if (level > 0)
                {
                    go.transform.Attach(levels[level - 1].transform);
                }
                levels.RemoveRange(level, levels.Count - level);
                levels.Add(go);
                all.Add(go);
                foreach (string spec in SplitTop(m.Groups["components"].Value, ','))
                {
                    AddComponent(go, spec.Trim(), groups);
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components)
                {
                    Bind(c, all);
                }
            }
            return all[0];
        }

        private static void AddComponent(GameObject go, string spec, Dictionary<string, ToggleGroupRef> groups)
        {
            List<string> words = SplitTop(spec, ' ').Where(w => w.Length > 0).ToList();
            if (words.Count == 0)
            {
                return;
            }
            Type type = FindType(words[0]);
            Component c = go.AddComponent(type);
            if (c is Spine.Unity.SkeletonGraphic skeleton)
            {
                // The skeleton asset the prefab shows, named after its object (look prints it).
                skeleton.skeletonDataAsset.name = go.name;
            }
            foreach (string word in words.Skip(1))
            {
                int eq = word.IndexOf('=');
                string key = eq < 0 ? word : word.Substring(0, eq);
                string value = eq < 0 ? null : word.Substring(eq + 1);
                Toggle toggle = c as Toggle;
                if (key == "onClick" && c is Button b)
                {
                    b.onClick.persistent.Add(ParseCall(value));
                }
                else if (key == "onValueChanged" && toggle != null)
                {
                    toggle.onValueChanged.persistent.Add(ParseCall(value));
                }
                else if (key == "onValueChanged" && c is Slider s)
                {
                    s.onValueChanged.persistent.Add(ParseCall(value));
                }
                else if (key == "group" && toggle != null)
                {
                    ToggleGroupRef g;
                    if (!groups.TryGetValue(value, out g))
                    {
                        // Unity groups toggles with a ToggleGroup component; this stub makes one
                        // group per name, owned by the parent of the first toggle that names it,
                        // or by that toggle's own object at the top level.
                        g = new ToggleGroupRef { owner = go.transform.parent != null ? go.transform.parent.gameObject : go };
                        groups[value] = g;
                    }
                    toggle.group = g;
                }
                else if (key == "on" && toggle != null)
                {
                    toggle.on = true;
                }
                else
                {
                    throw new FormatException("layout: " + word + " on " + go.name);
                }
            }
        }

        private static PersistentCall ParseCall(string text)
        {
            Match m = Call.Match(text);
            if (!m.Success)
            {
                throw new FormatException("layout listener: " + text);
            }
            PersistentCall call = new PersistentCall { method = m.Groups["method"].Value };
            string arg = m.Groups["arg"].Value.Trim();
            if (arg == "@")
            {
                call.passSelf = true;
            }
            else if (arg.StartsWith("\""))
            {
                call.argument = arg.Trim('"');
            }
            else if (arg.Length > 0)
            {
                call.argument = arg.Contains(".") ? (object)float.Parse(arg, CultureInfo.InvariantCulture) : int.Parse(arg, CultureInfo.InvariantCulture);
            }
            return call;
        }

        /// <summary>Splits at sep where it is outside parentheses and quotes.</summary>
        private static List<string> SplitTop(string text, char sep)
        {
            List<string> parts = new List<string>();
            int depth = 0;
            bool quoted = false;
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (ch == '"')
                {
                    quoted = !quoted;
                }
                else if (!quoted && ch == '(')
                {
                    depth++;
                }
                else if (!quoted && ch == ')')
                {
                    depth--;
                }
                else if (!quoted && depth == 0 && ch == sep)
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
            }
            if (text.Trim().Length > 0)
            {
                parts.Add(text.Substring(start));
            }
            return parts;
        }

        /// <summary>An engine component by name, else a game script by its class name.</summary>
        private static Type FindType(string name)
        {
            Type t;
            if (types.TryGetValue(name, out t))
            {
                return t;
            }
            Assembly engine = typeof(Component).Assembly;
            IEnumerable<Assembly> assemblies = new[] { engine }.Concat(AppDomain.CurrentDomain.GetAssemblies().Where(a => a != engine));
            foreach (Assembly a in assemblies)
            {
                Type[] all;
                try
                {
                    all = a.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    all = ex.Types.Where(x => x != null).ToArray();
                }
                t = all.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
                if (t != null)
                {
                    types[name] = t;
                    return t;
                }
            }
            throw new FormatException("layout: no component " + name);
        }

        /// <summary>What the prefab holds: a script's empty object fields point at the objects of the same name.</summary>
        private static void Bind(Component c, List<GameObject> all)
        {
            // Unity saves which RectTransform a ScrollRect scrolls in the prefab; this stub picks
            // the first descendant named Content, else the first child.
            if (c is ScrollRect sr && sr.content == null && sr.transform.childCount > 0)
            {
                GameObject content = all.FirstOrDefault(g => g.name == "Content" && IsBelow(g, sr.gameObject));
                sr.content = (RectTransform)(content ?? sr.transform.GetChild(0).gameObject).transform;
            }
            if (c.GetType().Assembly == typeof(Component).Assembly)
            {
                return;
            }
            // Unity prefabs store each serialized reference explicitly. Here, an empty serialized
            // field of a script is filled with the first object in the prefab whose name equals
            // the field's name, or with that object's component of the field's type. A field with
            // no such object or component stays null.
            foreach (FieldInfo f in Cloner.ScriptFields(c.GetType()))
            {
                if (!Cloner.IsSerialized(f) || f.GetValue(c) != null)
                {
                    continue;
                }
                GameObject named = all.FirstOrDefault(g => g.name == f.Name);
                if (named == null)
                {
                    continue;
                }
                if (f.FieldType == typeof(GameObject))
                {
                    f.SetValue(c, named);
                }
                else if (typeof(Component).IsAssignableFrom(f.FieldType))
                {
                    Component found = named.GetComponent(f.FieldType);
                    if (found != null)
                    {
                        f.SetValue(c, found);
                    }
                }
            }
        }

        private static bool IsBelow(GameObject g, GameObject top)
        {
            for (Transform t = g.transform.parent; t != null; t = t.parent)
            {
                if (t.gameObject == top)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
