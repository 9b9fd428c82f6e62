/*
 * Caches one scene component per type. The first request searches the scene and stores the result.
 * A miss isn't stored, so every failed request searches again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SingletonLookup : GameObjectSingleton<SingletonLookup> {
	readonly Dictionary<Type, MonoBehaviour> lookup = new Dictionary<Type, MonoBehaviour>();

	protected override bool dontDestroyOnLoad => false;

	public T InstanceOfType<T>() where T : MonoBehaviour {
		var t = typeof(T);

		if(lookup.TryGetValue(t, out var instance))
			return instance as T;

		var it = FindObjectOfType<T>();

		if(it == null) {
			return null;
		}
		lookup.Add(t, it);
		
		return it;
	} 
}
