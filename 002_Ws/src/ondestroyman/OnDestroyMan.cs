/*
 * Keeps a singleton list of callbacks keyed by MonoBehaviour, and on the next Update after
 * KickOnDestroy runs each callback whose component Unity reports as destroyed. The singleton
 * creates a GameObject kept across scene loads that carries MonoDestroyManComponent, whose Update
 * runs the assigned OnInvoke once and clears it. OnDestroyCalled blanks a registration's callback,
 * so the later sweep drops it without calling anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ondestroyman {
	internal class OnDestroyMan {
		public delegate void OnDestroyHandler();
		
		private struct Handler {
			public MonoBehaviour Component;
			public OnDestroyHandler OnDestroy;
		}
		private List<Handler> m_destroy;
		private MonoDestroyManComponent m_component;

		private OnDestroyMan(){
			m_destroy =new List<Handler>();
			GameObject go = new GameObject("OnDestroyInvoker");
			UnityEngine.Object.DontDestroyOnLoad(go);
			m_component = go.AddComponent<MonoDestroyManComponent>();
		}
		//-----------------------------
		private static OnDestroyMan g_instance;
		private static OnDestroyMan getInstance(){
			if(g_instance == null){
				g_instance = new OnDestroyMan();
			}
			return g_instance;
		}
		//-----------------------------
		public static void KickOnDestroy(){
			getInstance().kickOnDestroy();
		}
		
		private void kickOnDestroy(){
			m_component.OnInvoke = onInvoke;
		}
		
		private void onInvoke(){
			var calls = new List<OnDestroyHandler>();
			calls.Capacity = m_destroy.Count;
			// i advances only when nothing is removed, because RemoveAt shifts the next entry into
			// index i.
			for(int i=0;i<m_destroy.Count;){
				if(m_destroy[i].Component == null){
					if(m_destroy[i].OnDestroy != null){
						calls.Add(m_destroy[i].OnDestroy);
					}
					m_destroy.RemoveAt(i);
				}else{
					i+=1;
				}
			}
			// Callbacks run only after the sweep, so a callback that adds or removes registrations
			// cannot disturb the loop above.
			foreach(var call in calls){
				call();
			}
		}
		
		public static void AddOnDestroy(MonoBehaviour component,OnDestroyHandler onDestroy){
			getInstance().addOnDestroy(component,onDestroy);
		}
		
		private void addOnDestroy(MonoBehaviour component,OnDestroyHandler onDestroy){
			if(onDestroy == null){
				return;
			}
			m_destroy.Add(new Handler(){
				Component = component,
				OnDestroy = onDestroy,
			});
		}
		
		public static void SubOnDestroy(MonoBehaviour component){
			getInstance().subOnDestroy(component);
		}
		
		private void subOnDestroy(MonoBehaviour component){
			// Removes only the first entry for this component; further entries from repeated
			// AddOnDestroy calls stay.
			for(int i=0;i<m_destroy.Count;i+=1){
				if(m_destroy[i].Component == component){
					m_destroy.RemoveAt(i);
					return;
				}
			}
		}
		
		public static void OnDestroyCalled(MonoBehaviour component){
			getInstance().onDestroyCalled(component);
		}
		
		private void onDestroyCalled(MonoBehaviour component){
			for(int i=0;i<m_destroy.Count;i+=1){
				if(m_destroy[i].Component == component){
					// The entry stays with a null callback; the sweep removes it once the
					// component is destroyed.
					m_destroy[i] = new Handler(){
						Component = component,
					};
					return;
				}
			}
		}
	}
	
	class MonoDestroyManComponent : MonoBehaviour {
		public delegate void OnInvokeHandler();
		public OnInvokeHandler OnInvoke;

		void Update(){
			if(this.OnInvoke != null){
				this.OnInvoke();
				this.OnInvoke = null;
			}
		}
	}
}
