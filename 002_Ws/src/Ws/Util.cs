/*
 * Static helpers shared across the game: numeric interpolation and clamping, JSON file loading,
 * walking Unity transforms and nested dictionaries by dotted path, in-memory deep copies,
 * Unix-time and localized date and remaining-time text, a tap-to-continue coroutine, weighted
 * random picks and an advertising-id cache. ExtDic wraps Dictionary<string,object> and sends its
 * path lookups back to GetDicValue. ExtReadOnlyCollection adds the uint indexer returned by the
 * work classes' list getters. The date and remaining-time helpers read the saved language or text
 * resources on every call, and GetAdId depends on the SetupAdId coroutine having stored an id
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.Xml.Serialization;
using System.Globalization;


using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//ライブラリ系
namespace Ws{
	public static class Util{
		/// <summary>
		/// Reference instant for both Unix-time conversions; it is marked Utc.
		/// </summary>
		public static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// A rate at or below 0 returns value0 and one at or above 1 returns value1. Otherwise it
		/// interpolates in double and converts back to T. For an integer T, Convert.ChangeType
		/// rounds to the nearest even value, so Lerp(0.5, 0, 3) gives 1.5 and then 2.
		/// </summary>
		public static T Lerp<T>(double rate, T value0, T value1) where T : IConvertible {
			if( rate <= 0 ){
				return value0;
			}else if( 1 <= rate ){
				return value1;
			}
			
			double v0 = System.Convert.ToDouble( value0 );
			double v1 = System.Convert.ToDouble( value1 );
			double span = (v1 - v0) * rate; 
			double nowValue = v0 + span;
			
			return (T)Convert.ChangeType( nowValue, typeof(T) );
		}
		
		/// <summary>
		/// Widens the float rate and reuses the double overload, so both share the same clamping.
		/// </summary>
		public static T Lerp<T>(float rate, T value0, T value1) where T : IConvertible{
			return Lerp<T>( (double)rate, value0, value1 );
		}
		
		public static void Swap<T>(ref T value0, ref T value1){
			var swap = value0; 
			value0 = value1;
			value1 = swap;
		}
		
		/// <summary>
		/// Returns default(T), which is null for reference types, when the file is absent.
		/// Otherwise it creates a fresh T, so fields missing from the JSON keep their constructor
		/// values, and JsonUtility overwrites the fields that are present.
		/// </summary>
		public static T LoadFromJson<T>(string filePath)where T : new(){
			if(File.Exists(filePath) == false){
				return default(T);
			}
			var val = new T();
			using(var streamReader = new StreamReader(filePath)){
				JsonUtility.FromJsonOverwrite(streamReader.ReadToEnd(),val);
			}		
			return val;
		}
		

		public static GameObject CreateDebugTextObject(string name, int? size = null){
            return null;
        }
		
		/// <summary>
		/// Climbs transform parents until one has none and returns that object. A null argument
		/// returns null, and a parentless object returns itself.
		/// </summary>
		public static GameObject GetRootObject(GameObject obj){
			if(obj == null){
				return null;
			}
			if(obj.transform.parent == null){
				return obj;
			}
			var pt = obj.transform.parent;
			while(pt.parent != null){
				pt = pt.parent;
			}
			return pt.gameObject;
		}
		
		/// <summary>
		/// Walks a tree of Dictionary&lt;string,object&gt; along a dot-separated path such as
		/// "a.b[2].c". A bracketed segment also indexes into the List&lt;object&gt; or
		/// Dictionary&lt;string,object&gt; stored under its key. Every segment except the last must
		/// resolve to a Dictionary&lt;string,object&gt;, because it is cast to become the next
		/// level. A missing key logs an error and returns null.
		/// </summary>
		public static object GetDicValue(Dictionary<string,object> dic, string path){
			string[] pathArr = path.Split('.');
			var ret_dic = dic;
			object targetValue = null;
			for( int i = 0; i < pathArr.Length; ++i ){
				var p = pathArr[i];
				int openIdx = p.IndexOf('[');
				if( 0 <= openIdx ){
					//添え字付きのキーの場合は、対象のリストを抽出する
					var val = p.Substring( openIdx+1, p.Length-openIdx-2 );
					// Parsed as int only for list lookups, so dictionary keys may be any text.
					
					var key = p.Substring( 0, openIdx );
					if( false == ret_dic.ContainsKey(key) ){
						Log.Error( path + " not found. (on searching "+key+")" );
						return null;
					}
					var valType = ret_dic[ key ].GetType();
					// Only these two exact runtime types are indexed, because typeof equality does
					// not match subclasses.
					if( valType == typeof(List<object>) ){
						// int.Parse throws on a non-numeric index, and the list indexer throws
						// when the index is out of range.
						targetValue = ((List<object>)ret_dic[key])[int.Parse( val )];
					}else if( valType == typeof(Dictionary<string,object>) ){
						targetValue = ((Dictionary<string,object>)ret_dic[key])[val];
					}
				}else{
					if( false == ret_dic.ContainsKey(p) ){
						Log.Error( path + " not found. (on searching "+p+")" );
						return null;
					}
					targetValue = ret_dic[ p ];
				}
				// The last segment's value is returned uncast, so it may be a scalar, a list or a
				// dictionary.
				if( i != pathArr.Length-1 ){
					ret_dic = (Dictionary<string,object>)targetValue;
				}
			}
			return targetValue;
		}
		
		public static string GetDicStr(Dictionary<string,object> dic, string path){
			return GetDicValue( dic, path ).ToString();	
		}
		
		/// <summary>
		/// Round-trips the object through BinaryFormatter in memory, so T and everything it
		/// references must be marked serializable; the work classes carry [Serializable].
		/// </summary>
		public static T DeepClone<T>(this T srcObj) {
  			object clone = null;
  			using( var ms = new System.IO.MemoryStream() ) {
    			var bf = new BinaryFormatter();
				bf.Serialize( ms, srcObj );
				ms.Position = 0;
				clone = bf.Deserialize(ms);
			}
			return (T)clone;
		}
		
		/// <summary>
		/// Returns seconds since the epoch with the fractional part kept. DateTime subtraction
		/// ignores Kind, so a local-time value is counted as if it were UTC.
		/// </summary>
		public static double UnixTimeFromDateTime(DateTime dt){
			return dt.Subtract(UNIX_EPOCH).TotalSeconds;
		}
		
		/// <summary>
		/// The result has Kind Utc, because AddSeconds keeps the Kind of UNIX_EPOCH.
		/// </summary>
		public static DateTime DateTimeFromUnixTime(double ut){
			return UNIX_EPOCH.AddSeconds(ut);
		}
		
		
		
		/// <summary>
		/// English shows day, abbreviated month and year; every other language uses unpadded
		/// year/month/day. No culture is passed, so names follow the current thread culture.
		/// </summary>
		public static string GetDateString(DateTime dt){
			string dispDate;

            CSDEF.OPTION.LANGUAGE language = LocalSaveData.LoadLanguage();
            if(language == CSDEF.OPTION.LANGUAGE.ENG){
            	dispDate = dt.ToString("d/MMM/yyyy");
            }else{
            	dispDate = dt.ToString("yyyy/M/d");
            }
            return dispDate;
		}
		
		public static string GetDateString(DateTime dt, string format){
			// Uses Japanese culture by default and switches to US English only for the English
			// setting, so month and day names in the format follow the chosen language.
			CultureInfo ci = new CultureInfo("ja-JP");
            CSDEF.OPTION.LANGUAGE language = LocalSaveData.LoadLanguage();
            if(language == CSDEF.OPTION.LANGUAGE.ENG){
            	ci = new CultureInfo("en-US");
            }
            string dispDate;
			dispDate = dt.ToString(format, ci);
			return dispDate;
		}
		
		/// <summary>
		/// Returns an empty string once endDt is reached or passed; otherwise it passes the
		/// remaining span to the TimeSpan overload.
		/// </summary>
		public static string GetRestTimeString(DateTime nowDt, DateTime endDt, string[] replaceText = null){
			string ret = string.Empty;
			if( nowDt < endDt ){
				TimeSpan span = endDt - nowDt;
				ret = GetRestTimeString( span, replaceText );
			}
			return ret;
		}

		/// <summary>
		/// 「残り○○」のテキストを作成する
		/// </summary>
		/// <returns>The rest time string.</returns>
		/// <param name="span">事前に[終了日時-現在日時]で計算した結果を渡してください</param>
		/// <param name="replaceText">ローカライズ時（外国）用の特殊文言。通常は指定する必要なし</param>
		public static string GetRestTimeString(TimeSpan span, string[] replaceText = null){
			// Replacement texts are used only when exactly three are given, in the order minute,
			// hour, day; otherwise all three formats come from text resources.
			bool useReplace = (null != replaceText) && (replaceText.Length == 3);
			string ret = string.Empty;
			// 小数点切り上げかつ秒で扱う
			long restSec = ((long)span.TotalMilliseconds + 999L)/1000L;
			// Anything under a minute is still shown in minutes, as 0.
			if(restSec < MINUTE_SEC){
				// 分として扱う
				string format = useReplace ? replaceText[0] : TextResources.GetText("TXT_SYS__MINUTE");
				ret = string.Format(format, 0);
			}else if(restSec < HOUR_SEC){
				// 分として扱う
				string format = useReplace ? replaceText[0] : TextResources.GetText("TXT_SYS__MINUTE");
				// Integer division truncates, so 119 s shows 1 minute.
				int dispMinute = (int)(restSec/MINUTE_SEC);
				ret = string.Format(format, dispMinute);
			}else if(restSec < (DAY_SEC*2)){
				// 時間として扱う
				string format = useReplace ? replaceText[1] : TextResources.GetText("TXT_SYS__HOUR");
				// Hours are used up to just under two days: 172,799 s gives 47.
				int dispHour = (int)(restSec/HOUR_SEC);
				ret = string.Format(format, dispHour);
			}else{
				// 日として扱う
				string format = useReplace ? replaceText[2] : TextResources.GetText("TXT_SYS__DAY");
				// From two days on, whole days are shown, capped at MAX_DAY; 3 days 23 hours gives
				// 3.
				int dispDay = Mathf.Clamp((int)(restSec/DAY_SEC), 0, MAX_DAY);
				ret = string.Format(format, dispDay);
			}
			return ret;
		}
		
		const long MINUTE_SEC = 60;
		const long HOUR_SEC = 3600;
		const long DAY_SEC = 86400;
		const int MAX_DAY = 99;

		
		/// <summary>
		/// Returns -1 before startDt, 1 after endDt, and 0 inside the range, with both ends
		/// inclusive.
		/// </summary>
		public static int ComparePeriod(this DateTime checkDt, DateTime startDt, DateTime endDt){
			int ret = 0;
			if(checkDt < startDt){
				ret = -1;
			}else if(checkDt > endDt){
				ret = 1;
			}
			return ret;
		}
		

		/// <summary>
		/// Coroutine that stretches an invisible Image over baseRect, waits until it receives a
		/// pointer click, then destroys it. It ends at once when baseRect is null.
		/// </summary>
		public static IEnumerator WaitTouchScreen(RectTransform baseRect){
			if(baseRect == null){
				yield break;
			}
			var go = new GameObject("TouchWaitObj", typeof(RectTransform), typeof(Image), typeof(EventTrigger));
			go.transform.SetParent(baseRect, false);
			
			var rect = go.GetComponent<RectTransform>();
			// Corner anchors with zero offsets stretch the object over the whole parent rectangle.
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = Vector2.one;
			rect.offsetMin = Vector2.zero;
			rect.offsetMax = Vector2.zero;
			var img = go.GetComponent<Image>();
			// Clear in colour but still an Image, so it can catch the pointer raycast that fires
			// the click.
			img.color = Color.clear;
			
			var etrig = go.GetComponent<EventTrigger>();
			var entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerClick;
			bool isTouched = false;
			entry.callback.AddListener(
				(dt)=>{
					isTouched = true;	
				}
			
			);
			etrig.triggers.Add(entry);
			// Checked every frame until the listener sets the captured flag.
			yield return new WaitWhile(()=>!isTouched);
			
			GameObject.Destroy(go);
			go = null;
		}


		/// <summary>
		/// The sprite covers the whole texture with its pivot at the bottom-left corner; a null
		/// texture yields null.
		/// </summary>
		public static Sprite CreateSprite(Texture2D tex){
			if(tex == null){
				return null;
			}
			return Sprite.Create(tex, new Rect(0, 0, tex.width,tex.height), Vector2.zero);
		}

		public static bool IsOverflowValue(long baseValue, long addValue, long maxValue){
			return (baseValue + addValue) > maxValue;
        }

		public static T Clamp<T>(T value, T maxValue) where T: IComparable
        {
			return (value.CompareTo(maxValue) <= 0) ? value : maxValue;
        }

		public static T Clamp<T>(T value, T minValue, T maxValue) where T: IComparable
        {
			return (value.CompareTo(minValue) <= 0) ? minValue : ((value.CompareTo(maxValue) > 0) ? maxValue : value);
        }

		/// <summary>
		/// Unsigned subtraction that stops at zero instead of wrapping, so USub(3, 5) is 0.
		/// </summary>
		public static uint USub(uint baseValue, uint subValue){
			return ( baseValue > subValue )? ( baseValue - subValue ) : 0;
        }
		
		public static ulong USub(ulong baseValue, ulong subValue){
			return ( baseValue > subValue )? ( baseValue - subValue ) : 0;
        }

		public static uint Sum(this IEnumerable<uint> source)
		{
			if (source == null) { throw new ArgumentNullException("source"); }

			uint sum = (uint)0;
			foreach (uint v in source){
				// checked makes an overflowing total throw OverflowException instead of wrapping
				// past uint.MaxValue.
				sum = checked(sum + v);
			}
			return sum;
		}
		
		public static int GetLineNum(string text){
			int num = 0;
			if( false == string.IsNullOrEmpty(text) ){
				// "a\nb" gives 2, and a trailing newline adds an empty last line.
				num = text.Split( new string[]{ "\n" }, StringSplitOptions.None ).Length;
			}
			return num;
		}

		/// <summary>
		/// Counts text elements, so surrogate pairs and combining marks stay whole. When the text
		/// is longer than cutNum, it keeps cutNum-1 elements and appends "･･･": 10 elements with
		/// cutNum 5 keep 4. A cutNum below 1 returns the text unchanged.
		/// </summary>
		public static string CutText(string baseText, int cutNum){
			StringInfo si = new StringInfo(baseText);
			int length = si.LengthInTextElements;
			if(cutNum < 1 || length <= cutNum){
				return baseText;
			}
			return si.SubstringByTextElements(0, cutNum - 1) + "･･･";
		}

		/// <summary>
		/// Weighted draw with replacement. Items with weight 0 or less are dropped, and each of
		/// count picks lands on an item with probability weight/total. With weights 3 and 1 the
		/// total is 4, Random.Range(0,4) gives 0 to 3, values 0 to 2 pick the first item and 3
		/// picks the second. Because this is an iterator, the null and no-positive-weight checks
		/// and the draws run only when enumeration starts.
		/// </summary>
		public static IEnumerable<TSource> Lottery<TSource>(this IEnumerable<TSource> source, Func<TSource, int> selector, int count) {
			if (source == null) { throw new ArgumentNullException("source"); }
			var sourceOverZero = source.Where(s => selector(s) > 0);
			if (sourceOverZero.Count() <= 0) { throw new ArgumentNullException("source"); }

			var total = sourceOverZero.Sum(selector);
			for (int i = 0; i < count; i++)
			{
				var r = UnityEngine.Random.Range(0, total);
				var cur = 0;
				foreach (TSource s in sourceOverZero)
				{
					cur += selector(s);
					if (r < cur)
					{
						yield return s;
						break;
					}
				}
			}
		}

		/// <summary>
		/// ToArray forces the iterator, so the checks and the single draw run immediately.
		/// </summary>
		public static TSource Lottery<TSource>(this IEnumerable<TSource> source, Func<TSource, int> selector) {
			return source.Lottery(selector, 1).ToArray()[0];
		}

		/// <summary>
		/// Returns the first element whose selected value equals the minimum; an empty sequence
		/// throws from Min or First.
		/// </summary>
		public static TSource FindMin<TSource,TResult>(this IEnumerable<TSource> self, Func<TSource,TResult> selector){
			return self.First(c => selector(c).Equals(self.Min(selector)));
		}
		
		public static TSource FindMax<TSource, TResult>(this IEnumerable<TSource> self, Func<TSource,TResult> selector){
			return self.First(c => selector(c).Equals(self.Max(selector)));
		}

		/// <summary>
		/// Asks AdManager for the advertising id and stores it through the callback for later
		/// GetAdId calls.
		/// </summary>
		public static IEnumerator SetupAdId(){
			yield return AdManager.getGpsAdId( retId=>{
				m_AdId = retId;
			});

			yield return 0;
		}

		/// <summary>
		/// Until SetupAdId has stored an id, it logs an error and returns a fixed marker string.
		/// </summary>
		public static string GetAdId(){
			string ret = m_AdId;
			if(m_AdId == string.Empty){
                Log.Error("ERROR:SetupAdId not called.");
                ret = "ERROR-SetupAdId-not-called";
            }
			return ret;
		}

		/// <summary>
		/// Stays empty until SetupAdId's callback runs; GetAdId treats empty as not set up.
		/// </summary>
		private static string m_AdId = string.Empty;
	}

	public class ExtDic : Dictionary<string, object>{
		public ExtDic() : base (){}

		/// <summary>
		/// Returns defaultValue only when the key is absent. A present value is cast directly, so
		/// reading a boxed long as int throws InvalidCastException.
		/// </summary>
		public T GetValue<T>(string key, T defaultValue){
			var ret = defaultValue;
			if(ContainsKey(key)){
				ret = (T)base[key];
			}
			return ret;
		}

		public int GetValueInt(string key, int defaultValue = 0){
			return GetValue<int>(key, defaultValue);
		}

		public string GetValueString(string key, string defaultValue = ""){
			return GetValue<string>(key, defaultValue);
		}

		/// <summary>
		/// Replaces all contents with dic's entries; nested dictionaries and lists are shared by
		/// reference.
		/// </summary>
		public void Set(Dictionary<string, object> dic){
			Clear();
			foreach(var item in dic){
				base[item.Key] = item.Value;
			}
		}
		
		public string GetStrByPath(string path){
			return Util.GetDicStr(this, path);
		}
		
		public object GetByPath(string path){
			return Util.GetDicValue(this, path);
		}
	}

	/// <summary>
	/// Read-only wrapper over the given list that also accepts a uint index, cast to int for the
	/// base indexer.
	/// </summary>
	public class ExtReadOnlyCollection<T> :  ReadOnlyCollection<T>{
		public ExtReadOnlyCollection(IList<T> list) : base(list){;}
		public T this[uint index]{
			get{
				return base[(int)index];
			}
		}
	}
}
