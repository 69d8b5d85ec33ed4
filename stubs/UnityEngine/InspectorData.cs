// Stand-in for the Unity engine (UnityEngine.dll): the inspector values of prefab and scene content that is not written
// (what Unity reads from a prefab or scene for a component), read from plain data.
//
// The inspector files:
//   path   002_Ws/Assets/Inspector/<ComponentType>.json under the assets root (WS_ASSETS); <ComponentType> is the class's
//          full name with its namespace (Ws.Foo.json), else its plain name (CommonPush.json); the full name is tried first.
//   keys   the component's serialized fields (public or [SerializeField]) by their names, read by JsonUtility's rules:
//          numbers, strings, bools, enums as numbers, [Serializable] classes as objects, arrays and lists as JSON arrays.
//          Only values that the code indexes and no code sets (list sizes, element kinds, plain numbers and strings).
//   GameObject and Component values are references and are not read: an array or list of them is sized by its JSON array,
//          whose elements are written {} (or null); each empty element becomes a blank child named <field><index> holding
//          that component, filled as every placeholder. A single GameObject or Component field needs no key.
//   concrete types: the sibling key "<field>$type" names the component class to put in a GameObject/Component field whose
//          declared type is abstract (or a base class): one name (plain or full) for a single field or for every element
//          of an array or list, or an array of names, one per element (null or "" leaves that element to the filling).
//          e.g. {"_views": [{}, {}], "_views$type": ["ViewA", "ViewB"]}. Both keys work inside a [Serializable] class's
//          object too (e.g. {"_tabs": [{"panel$type": "PanelA"}]}). An array of names for a single GameObject field: the
//          object holds all those components, and they are all the game's scripts it has: asked for another, it grows none
//          (engine parts still grow), as a list item's prefab without a script that other items carry
//          (e.g. {"_objItem$type": ["ItemInfo", "ItemPress"]}).
//   an element's own object: the key "$object" in a [Serializable] class element's object names the blank child that holds
//          the element's GameObject/Component references as its children, for code that shows or hides an element through
//          a reference's parent (e.g. {"_popups": [{"$object": "Popup0"}, {"$object": "Popup1"}]}).
//   children found by name: the key "$children" lists blank children that the object holds, for code that finds them by
//          name from anywhere (GameObject.Find("TextResult") in a scene whose content is not written).
//          The sibling key "<field>$children" lists the blank children of the object that a GameObject/Component field points
//          to, for code that takes them by index (a row template's slots: {"_linePrefab$children": ["Item0", "Item1"]}).
//   toggle groups: the sibling key "<field>$toggles" of a ToggleGroup field lists the names of the group's toggles (the
//          prefab sets each toggle's group): blank children of the group's object, each a Toggle of the group, the first on.
//   ScriptableObject assets that a field, array or list points at: the field or each element written as an object holds the
//          asset's values and becomes a new instance of its type read from it (e.g. {"_configs": [{"Type": 1}]}, {"Config": {}}).
//   active state: the sibling key "<field>$active" (true or false) is whether the child object that a GameObject/Component
//          field (or each element of an array or list of them) points to starts active, as the prefab saves it (an abstract
//          field's object once its "$type" has placed it)
//          (e.g. {"_objSelectFlame$active": false} for a selection frame hidden until chosen). Blank children start active.
//   names: the sibling key "<field>$name" names the child object that a GameObject/Component field points to, or an array of
//          names, one per element of an array or list of them (null or "" keeps <field><index>), for code that finds or
//          compares them by name (e.g. {"_pageList": [{}, {}], "_pageList$name": ["PageSingle", "PageMulti"]}).
//          A name with slashes is a path: the names before the last are the objects (children of the owner, blank ones made
//          where missing) that hold it (e.g. {"bodyRoot$name": "PageA", "bodyContent$name": "PageA/Content"}).
//   one object, two fields: the sibling key "<field>$is" names another field, or a path of fields into the object it points
//          to, whose object this GameObject/Component field points to too (e.g. {"TXT_SEARCH$is":
//          "_searchInputField.m_TextComponent"}: the text that the code reads is the input field's text component); a number
//          in the path is an element of the array or list before it (e.g. {"TXT_TYPE_A$is": "types.0"}); "" is the component's
//          own object (e.g. {"_objDropCard$is": ""}: a drop target that marks itself).
//   parents: the sibling key "<field>$parent" names another field of the same component (or [Serializable] class element)
//          whose object holds, as the prefab nests them, the child object that this GameObject/Component field points to,
//          for code that shows or hides a panel with what it holds (e.g. {"_objRows$parent": "_objPanel"}).
//   the pointed component's values: the sibling key "<field>$values" holds, as an object, inspector values of the component
//          that the field points to (a Component field's, or the one that "<field>$type" put on a GameObject field's object),
//          read over its type's own file, for templates whose prefabs set that type's fields apart (e.g.
//          {"elementLarge$type": "TMRewardElementItemObj", "elementLarge$values": {"type": 1}}).
//   positions: the sibling key "<field>$position" ({"x": 0, "y": 400}) is the local position in its parent of the child object
//          that a GameObject/Component field points to, as the prefab lays it out, for code that reads where things are on the
//          screen (the direction of a drag between two of them).
//   when   applied to each instance of that type that the stand-in fills (placeholder prefabs, their blank children,
//          the components grown on them, scene controllers), before Awake; the filling rule then fills the empty slots
//          (blank children for GameObject/Component elements, new instances for [Serializable] classes).
//          Components that the game code adds itself (AddComponent on its own objects) get no inspector values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		private const string TypeKeySuffix = "$type";
		private const string ObjectKey = "$object";
		private const string ChildrenKey = "$children";
		private const string TogglesKeySuffix = "$toggles";
		private const string ActiveKeySuffix = "$active";
		private const string NameKeySuffix = "$name";
		private const string IsKeySuffix = "$is";
		private const string ParentKeySuffix = "$parent";
		private const string ValuesKeySuffix = "$values";
		private const string PositionKeySuffix = "$position";

		private static readonly Dictionary<Type, string> s_inspector = new Dictionary<Type, string>();

		// <ComponentType>.json の中身 (無ければ null)
		private static string InspectorJson(Type type)
		{
			string json;
			if (!s_inspector.TryGetValue(type, out json))
			{
				string dir = Path.Combine(Resources.AssetsRoot, "Inspector");
				foreach (string name in new[] { type.FullName, type.Name })
				{
					string file = Path.Combine(dir, name + ".json");
					if (json == null && File.Exists(file))
					{
						json = File.ReadAllText(file, Encoding.UTF8);
					}
				}
				s_inspector[type] = json;
			}
			return json;
		}

		private static void ApplyInspector(Component target, GameObject owner, List<Component> chain)
		{
			string json = InspectorJson(target.GetType());
			if (json == null)
			{
				return;
			}
			JsonUtility.FromJsonOverwrite(json, target);
			ApplyTypes(target, JsonUtility.Parse(json) as Dictionary<string, object>, owner, chain);
			PlaceChildren(JsonUtility.Parse(json) as Dictionary<string, object>, owner);
		}

		// "<field>$type" の鍵: 名の型のコンポーネントを持つ空の子を置く。クラスの値の中も同じく
		private static void ApplyTypes(object target, Dictionary<string, object> values, GameObject owner, List<Component> chain)
		{
			if (values == null || target == null)
			{
				return;
			}
			foreach (FieldInfo f in CopiedFields(target.GetType()))
			{
				if (!IsSerializedField(f))
				{
					continue;
				}
				object names;
				if (values.TryGetValue(f.Name + TypeKeySuffix, out names))
				{
					PlaceTypes(target, f, names, owner, chain);
				}
				object fieldValues;
				if (values.TryGetValue(f.Name + ValuesKeySuffix, out fieldValues) && fieldValues is Dictionary<string, object>)
				{
					PlaceValues(target, f, (Dictionary<string, object>)fieldValues, names as string, owner, chain);
				}
				if (values.TryGetValue(f.Name + TogglesKeySuffix, out names) && f.FieldType == typeof(UI.ToggleGroup))
				{
					PlaceToggles(target, f, names as IList, owner, chain);
				}
				object childNames;
				if (values.TryGetValue(f.Name + NameKeySuffix, out childNames))
				{
					PlaceNames(target, f, childNames, owner, chain);
				}
				if (values.TryGetValue(f.Name + ChildrenKey, out childNames) && childNames is IList)
				{
					PlaceFieldChildren(target, f, (IList)childNames, owner, chain);
				}
				object path;
				if (values.TryGetValue(f.Name + IsKeySuffix, out path) && path is string)
				{
					PlaceSame(target, f, (string)path, owner, chain);
				}
				object position;
				if (values.TryGetValue(f.Name + PositionKeySuffix, out position) && position is Dictionary<string, object>)
				{
					// "<field>$position": フィールドの指す子の、親の中の位置
					object local = Vector3.zero;
					JsonUtility.Fill(local, position, 0);
					FieldObject(target, f, owner, chain).transform.localPosition = (Vector3)local;
				}
				object active;
				if (values.TryGetValue(f.Name + ActiveKeySuffix, out active) && active is bool)
				{
					PlaceActive(target, f, (bool)active, owner, chain);
				}
				object v;
				if (!values.TryGetValue(f.Name, out v))
				{
					continue;
				}
				object present = f.GetValue(target);
				IList items = v as IList;
				IList objects = present as IList;
				if (items != null && objects != null)
				{
					Type element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
					for (int i = 0; i < items.Count && i < objects.Count; i++)
					{
						if (objects[i] == null && items[i] is Dictionary<string, object> && typeof(ScriptableObject).IsAssignableFrom(element))
						{
							objects[i] = NewAsset(element, (Dictionary<string, object>)items[i], owner, chain);
						}
						object own;
						if (objects[i] != null && IsFilledClass(objects[i].GetType()) && items[i] is Dictionary<string, object> && ((Dictionary<string, object>)items[i]).TryGetValue(ObjectKey, out own) && own is string)
						{
							// 要素が自分のオブジェクトを持つ: その参照の空きは、その名の空の子の下の空の子
							FillFields(objects[i], NewChild(owner, (string)own, null), chain, new List<Type> { objects[i].GetType() });
						}
						ApplyTypes(objects[i], items[i] as Dictionary<string, object>, owner, chain);
					}
				}
				else if (present == null && v is Dictionary<string, object> && typeof(ScriptableObject).IsAssignableFrom(f.FieldType))
				{
					f.SetValue(target, NewAsset(f.FieldType, (Dictionary<string, object>)v, owner, chain));
				}
				else if (v is Dictionary<string, object> && !(present is Object))
				{
					ApplyTypes(present, (Dictionary<string, object>)v, owner, chain);
				}
			}
			// "<field>$parent": フィールドの指す子を、同じ値の別のフィールドの指す子の下に置く (どちらも無ければ作る)
			foreach (FieldInfo f in CopiedFields(target.GetType()))
			{
				object parentName;
				FieldInfo parent = IsSerializedField(f) && values.TryGetValue(f.Name + ParentKeySuffix, out parentName) ? CopiedFields(target.GetType()).FirstOrDefault(p => p.Name == parentName as string) : null;
				GameObject child = parent == null ? null : FieldObject(target, f, owner, chain);
				GameObject holder = child == null ? null : FieldObject(target, parent, owner, chain);
				if (holder != null)
				{
					SetParent(child.transform, holder.transform, false);
				}
			}
		}

		// 1 つの GameObject/コンポーネントのフィールドの指す子のオブジェクト (空なら、フィールドの名の空の子を作る)
		private static GameObject FieldObject(object target, FieldInfo f, GameObject owner, List<Component> chain)
		{
			object value = f.GetValue(target);
			if (value == null && f.FieldType == typeof(GameObject))
			{
				value = NewChild(owner, f.Name, null);
				f.SetValue(target, value);
			}
			else if (value == null && typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
			{
				value = FillChild(owner, f.Name, f.FieldType, chain, f.IsDefined(typeof(UI.DefaultImageAttribute), false));
				f.SetValue(target, value);
			}
			return value is Component ? ((Component)value).gameObject : value as GameObject;
		}

		// "<field>$values": フィールドの指すコンポーネント (GameObject のフィールドなら "$type" の置いたもの) に、その値を書く
		private static void PlaceValues(object target, FieldInfo f, Dictionary<string, object> fieldValues, string typeName, GameObject owner, List<Component> chain)
		{
			GameObject go = FieldObject(target, f, owner, chain);
			Type t = typeName != null ? FindGameType(typeName, typeof(Component)) : f.FieldType;
			Component c = go == null || t == null || !typeof(Component).IsAssignableFrom(t) ? null : go.GetComponent(t);
			if (c == null)
			{
				Debug.LogError("Inspector: no component for " + f.Name + ValuesKeySuffix);
				return;
			}
			JsonUtility.Fill(c, fieldValues, 0);
		}

		private static void PlaceTypes(object target, FieldInfo f, object names, GameObject owner, List<Component> chain)
		{
			IList list = names as IList;
			IList slots = f.GetValue(target) as IList;
			if (slots == null)
			{
				if (f.GetValue(target) == null && list != null && list.Count > 0 && f.FieldType == typeof(GameObject))
				{
					// GameObject のフィールドに名の配列: そのオブジェクトの持つゲームのスクリプトの全て (ほかは育たない)
					GameObject go = (GameObject)NewTyped(f.FieldType, list[0] as string, f.Name, owner, chain);
					foreach (object name in list.Cast<object>().Skip(1))
					{
						AddComponent(go, FindGameType(name as string, typeof(Component)), c => FillFields(c, go, chain.Concat(new[] { c }).ToList(), new List<Type>()));
					}
					go.m_scripted = true;
					f.SetValue(target, go);
				}
				else if (f.GetValue(target) == null)
				{
					f.SetValue(target, NewTyped(f.FieldType, names as string, f.Name, owner, chain));
				}
				return;
			}
			Type element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
			for (int i = 0; i < slots.Count; i++)
			{
				if (slots[i] == null)
				{
					slots[i] = NewTyped(element, list != null ? (i < list.Count ? list[i] as string : null) : names as string, f.Name + i, owner, chain);
				}
			}
		}

		// プレハブが指す ScriptableObject のアセット: その値を書いた JSON のオブジェクトから、フィールドの型の新しいインスタンス (アセットの空きは空のアセット)
		private static ScriptableObject NewAsset(Type type, Dictionary<string, object> values, GameObject owner, List<Component> chain)
		{
			ScriptableObject asset = ScriptableObject.CreateInstance(type);
			JsonUtility.Fill(asset, values, 0);
			FillFields(asset, owner, chain, new List<Type> { type });
			return asset;
		}

		// "<field>$name": フィールド (配列やリストなら各要素) の指す子を作って (あればそのまま)、その名にする
		private static void PlaceNames(object target, FieldInfo f, object names, GameObject owner, List<Component> chain)
		{
			IList slots = f.GetValue(target) as IList;
			IList list = names as IList;
			Type element = slots == null ? f.FieldType : f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
			if (element != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(element) || element.IsAbstract))
			{
				return;
			}
			for (int i = 0; i < (slots == null ? 1 : slots.Count); i++)
			{
				string name = slots == null ? names as string : list != null && i < list.Count ? list[i] as string : null;
				if (string.IsNullOrEmpty(name))
				{
					continue;
				}
				// "Page/Content": 前の名は持ち主の子 (無ければ空の子) で、それの下に置く
				GameObject holder = owner;
				string[] path = name.Split('/');
				for (int p = 0; p < path.Length - 1; p++)
				{
					Transform held = holder.m_transform.m_children.FirstOrDefault(c => c.m_gameObject.name == path[p]);
					holder = held != null ? held.m_gameObject : NewChild(holder, path[p], null);
				}
				name = path[path.Length - 1];
				object value = SlotChild(target, f, slots, i, element, holder, name, chain);
				GameObject go = value as GameObject ?? ((Component)value).gameObject;
				go.name = name;
				if (holder != owner && go.m_transform.m_parent != holder.m_transform)
				{
					go.m_transform.SetParent(holder.m_transform, false);
				}
			}
		}

		// "<field>$children": フィールドの指す子 (無ければ作る) の下の、その名の空の子 (番号で取られる行の中身など)
		private static void PlaceFieldChildren(object target, FieldInfo f, IList names, GameObject owner, List<Component> chain)
		{
			GameObject holder = FieldObject(target, f, owner, chain);
			if (holder == null)
			{
				return;
			}
			foreach (object name in names)
			{
				NewChild(holder, (string)name, null);
			}
		}

		// "<field>$active": フィールド (配列やリストなら各要素) の指す子を作って、その始めのアクティブの状態にする
		private static void PlaceActive(object target, FieldInfo f, bool active, GameObject owner, List<Component> chain)
		{
			IList slots = f.GetValue(target) as IList;
			Type element = slots == null ? f.FieldType : f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
			if (element != typeof(GameObject) && !typeof(Component).IsAssignableFrom(element))
			{
				return;
			}
			for (int i = 0; i < (slots == null ? 1 : slots.Count); i++)
			{
				object value = slots == null ? f.GetValue(target) : slots[i];
				if (value == null && element.IsAbstract)
				{
					continue;
				}
				value = SlotChild(target, f, slots, i, element, owner, slots == null ? f.Name : f.Name + i, chain);
				GameObject go = value as GameObject ?? ((Component)value).gameObject;
				go.SetActive(active);
			}
		}

		// フィールド (slots があればその i 番目) の指す子。空なら、その名の空の子を holder の下に作って入れる
		private static object SlotChild(object target, FieldInfo f, IList slots, int i, Type element, GameObject holder, string name, List<Component> chain)
		{
			object value = slots == null ? f.GetValue(target) : slots[i];
			if (value == null)
			{
				value = element == typeof(GameObject) ? (object)NewChild(holder, name, null) : FillChild(holder, name, element, chain, f.IsDefined(typeof(UI.DefaultImageAttribute), false));
				if (slots == null)
				{
					f.SetValue(target, value);
				}
				else
				{
					slots[i] = value;
				}
			}
			return value;
		}

		// "<field>$is": フィールドは、別のフィールド (の指す物のフィールド...、数は配列やリストの要素) の指すオブジェクトを指す。空きは埋め草と同じ空の子
		private static void PlaceSame(object target, FieldInfo f, string path, GameObject owner, List<Component> chain)
		{
			if (path.Length == 0)
			{
				// "": コンポーネントの自分のオブジェクト
				f.SetValue(target, f.FieldType == typeof(GameObject) ? (object)owner : owner.GetComponent(f.FieldType));
				return;
			}
			object value = target;
			object held = target;
			FieldInfo list = null;
			int index;
			foreach (string name in path.Split('.'))
			{
				if (list != null && value is IList && int.TryParse(name, out index) && index >= 0 && index < ((IList)value).Count)
				{
					// "types.0": その要素 (空きは、その配列の埋め草と同じ <field><index> の空の子)
					Type element = list.FieldType.IsArray ? list.FieldType.GetElementType() : list.FieldType.GetGenericArguments()[0];
					GameObject parent = held as GameObject ?? (held as Component)?.gameObject ?? owner;
					value = element == typeof(GameObject) || typeof(Component).IsAssignableFrom(element) && !element.IsAbstract ? SlotChild(held, list, (IList)value, index, element, parent, list.Name + index, chain) : ((IList)value)[index];
					list = null;
					continue;
				}
				FieldInfo g = value == null ? null : CopiedFields(value.GetType()).FirstOrDefault(x => x.Name == name);
				if (g == null)
				{
					Debug.LogError("Inspector: no field " + path + " for " + f.Name);
					return;
				}
				if (g.GetValue(value) == null && (g.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(g.FieldType) && !g.FieldType.IsAbstract))
				{
					GameObject parent = value as GameObject ?? (value as Component)?.gameObject ?? owner;
					g.SetValue(value, g.FieldType == typeof(GameObject) ? (object)NewChild(parent, g.Name, null) : FillChild(parent, g.Name, g.FieldType, chain, g.IsDefined(typeof(UI.DefaultImageAttribute), false)));
				}
				held = value;
				list = g;
				value = g.GetValue(value);
			}
			GameObject go = value as GameObject ?? (value as Component)?.gameObject;
			f.SetValue(target, go == null || f.FieldType == typeof(GameObject) ? (object)go : go.GetComponent(f.FieldType));
		}

		// 名の型 (declared の派生) のコンポーネントを持つ空の子 (GameObject のフィールドならその子)
		private static object NewTyped(Type declared, string typeName, string childName, GameObject owner, List<Component> chain)
		{
			if (string.IsNullOrEmpty(typeName))
			{
				return null;
			}
			Type t = FindGameType(typeName, typeof(Component)) ?? typeof(Object).Assembly.GetTypes().FirstOrDefault(x => (x.Name == typeName || x.FullName == typeName) && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
			if (t == null || !(declared.IsAssignableFrom(t) || declared == typeof(GameObject)))
			{
				Debug.LogError("Inspector: " + typeName + " is no component for " + childName + " (" + declared + ")");
				return null;
			}
			Component c = FillChild(owner, childName, t, chain, false);
			return declared == typeof(GameObject) ? (object)c.gameObject : c;
		}

		// "$children": 名で探される、その名の空の子
		private static void PlaceChildren(Dictionary<string, object> values, GameObject owner)
		{
			object names;
			if (values != null && values.TryGetValue(ChildrenKey, out names) && names is IList)
			{
				foreach (object name in (IList)names)
				{
					NewChild(owner, (string)name, null);
				}
			}
		}

		// "<field>$toggles": グループの空のオブジェクトの下に、その名のトグルを置いてグループに入れる。始めは最初のものがオン
		private static void PlaceToggles(object target, FieldInfo f, IList names, GameObject owner, List<Component> chain)
		{
			UI.ToggleGroup group = (UI.ToggleGroup)f.GetValue(target) ?? (UI.ToggleGroup)FillChild(owner, f.Name, typeof(UI.ToggleGroup), chain, false);
			f.SetValue(target, group);
			for (int i = names.Count - 1; i >= 0; i--)
			{
				UI.Toggle toggle = (UI.Toggle)FillChild(group.gameObject, (string)names[i], typeof(UI.Toggle), chain, false);
				toggle.isOn = i == 0;
				group.NotifyToggleOn(toggle);
			}
		}
	}
}
