namespace Uniject
{
	public interface IStorage
	{
		/// <summary>
		/// Stores ints only; this is a separate interface from PRIVARA.Common.Storage.IStorage,
		/// which stores strings.
		/// </summary>
		int GetInt(string key, int defaultValue);

		void SetInt(string key, int value);
	}
}
