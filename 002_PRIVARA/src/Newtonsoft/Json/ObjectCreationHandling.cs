/*
 * Three creation choices: Auto is 0, Reuse is 1 and Replace is 2.
 */
namespace Newtonsoft.Json
{
	public enum ObjectCreationHandling
	{

		Auto,

		Reuse,

		Replace
	}
}
