/*
 * Parameterless callback signature that carries no old or new context.
 */
namespace EZData
{
	
	
	public delegate void VariableContextChangeDelegate();
}
