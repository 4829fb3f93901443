/*
 * String key-value store with get, set and remove operations by key.
 */
namespace PRIVARA.Common.Storage
{
	public interface IStorage
	{

		string Get(string key);

		void Set(string key, string value);

		void Remove(string key);
	}
}
