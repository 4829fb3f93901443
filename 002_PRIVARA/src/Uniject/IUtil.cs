/*
 * Engine queries behind an interface: the components of a type, the loaded level name, the
 * platform, the persistent data path and the current time.
 */
using System;
using UnityEngine;
namespace Uniject
{
	public interface IUtil
	{
		T[] getAnyComponentsOfType<T>() where T : class;

		string loadedLevelName();

		RuntimePlatform Platform { get; }

		string persistentDataPath { get; }

		DateTime currentTime { get; }
	}
}
