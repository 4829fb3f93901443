/*
 * Holds ScriptableObject assets of one type in a dictionary keyed by each asset's instance ID as a
 * string. It is filled either one asset at a time, as Get falls back to Resources.Load, or all at
 * once by LoadFromLocalAssets, which also sets the fully-loaded flag. Lookups by name or by
 * integer ID scan every stored value. The ClassInfo supplies the Resources subfolder and an
 * optional Json codec.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jboy;
using UnityEngine;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.Common.UnityHelpers
{
	public class DataHolder<T> : IEnumerable<T> where T : ScriptableObject
	{
		protected ClassInfo _T;
		/// <summary>
		/// Only LoadFromLocalAssets sets this. While it is false, Get may still load a missing
		/// asset on demand, and GetByID warns on a miss.
		/// </summary>
		private bool _fullyLoaded = false;
		protected Dictionary<string, T> _data = new Dictionary<string, T>();
		
		public DataHolder(ClassInfo classInfo) {
			_T = classInfo;
			
			// replace default codec to one entry
			if (_T.deserializer != null && _T.serializer != null)
			{
				Json.AddCodec<T>(_T.deserializer, _T.serializer);
			}
			else
			{
				PRIVARADebug.Log("DataHolder()", LogLevel.Warning, string.Format("DataHolder Type has no serializers defined - db functions will fail"));
			}
		}
		
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
		
		public ClassInfo ClassInfo { get { return _T; } }
		public int Count { get { return _data.Count; } }
		public bool IsEmpty { get { return _data.Count == 0; } }
		public bool IsFullyLoaded { get { return _fullyLoaded; } }
		
		public IEnumerator<T> GetEnumerator() { 
			return _data.Values.GetEnumerator(); 
		}
		
		/// <summary>
		/// Without force, adding the same instance a second time throws ArgumentException from
		/// Dictionary.Add; with force, the entry is overwritten.
		/// </summary>
		public void Add(T entry, bool force = false) {
			if (force) {
				_data[entry.GetInstanceID().ToString()] = entry;
			}
			else {
				_data.Add(entry.GetInstanceID().ToString(), entry);
			}
		}

		public T Get(string name) {
			T entry = null;
			
			foreach (T item in _data.Values) {
				if (item.name == name)
					return item;
			}
			
			// if we've not loaded all the local assets, attempt to find it directly in Resources (slower)
			if (!_fullyLoaded) {
				// The path is "<subAssetFolderName>/<name>". A hit is cached through Add, so later
				// calls find it in the scan. Once fully loaded, a miss returns null without
				// touching Resources.
				entry = Resources.Load(string.Format("{0}/{1}", _T.subAssetFolderName, name), typeof(T)) as T;
				if (entry != null) {
					Add(entry);
				}
			}
			
			return entry;
		}
		
		public T GetByID(int id){
			foreach (T item in _data.Values)
			{
				var asIntID = item as IIntID;
				if(asIntID == null)
				{
					// Throws on the first stored item that doesn't implement IIntID, even if a
					// later item would have matched.
					throw new Exception(string.Format ("GetByID({0}) is invalid, as {1} isn't IIntID", id, typeof(T)));
				}
				
				if(asIntID.GetID() == id){
					return item;
				}
			}
			
			if(!_fullyLoaded){
				Debug.LogWarning(string.Format ("GetByID({0}) failed to find {0} - but it's not fully loaded", id));
			}
			
			return null;
		}
			
		public void LoadFromLocalAssets() {
			// clear our dictionary so we don't end up with dupes
			_data.Clear();
			
			// bang everything into our list
			UnityEngine.Object[] assets = Resources.LoadAll(_T.subAssetFolderName, typeof(T));
			int count = 0;
			foreach (UnityEngine.Object a in assets) {
				T asset = a as T;
				if (asset != null) {
					Add(asset);
					count += 1;
				}
				else {
					Debug.LogError(string.Format("LoadFromLocalAssets: Asset {0} isn't a {1}!", a.name, typeof(T).Name));
				}
			}
			
			// flag we've loaded everything
			_fullyLoaded = true;
		}
		
		public bool Remove(T asset) {
			return _data.Remove(asset.GetInstanceID().ToString());
		}
	}
}
