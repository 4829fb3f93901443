/*
 * Opens the text resource at a path and returns a TextReader over it.
 */
using System.IO;
using UnityEngine;
namespace Uniject
{
	public interface IResourceLoader
	{
		TextReader openTextFile(string path);
	}
}
