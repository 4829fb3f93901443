/*
 * Builds an instance from a params argument array and returns it as object.
 */
namespace Newtonsoft.Json.Serialization
{
	public delegate object ObjectConstructor<T>(params object[] args);
}
