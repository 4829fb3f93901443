/*
 * Parameterless callback signature that carries no details about the new reader.
 */
using PRIVARA.iBook.Localization;
namespace PRIVARA.iBook
{
	public delegate void ReaderChanged();
}
