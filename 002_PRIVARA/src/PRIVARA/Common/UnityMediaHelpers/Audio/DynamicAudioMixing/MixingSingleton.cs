using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing
{
	/// <summary>
	/// Base of a mixing helper that lives once, on its own object kept across scene loads and
	/// created on first use.
	/// </summary>
	public abstract class MixingSingleton<T> : MonoBehaviour where T : MixingSingleton<T>
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if(_instance == null)
				{
					GameObject singletonGo = new GameObject("_" + typeof(T).Name);
					_instance = singletonGo.AddComponent<T>();
				}

				return _instance;
			}
		}

		void Awake()
		{
			if (_instance != null)
			{
				Destroy(this);
				return;
			}

			DontDestroyOnLoad(gameObject);
			_instance = (T)this;
		}
	}
}
