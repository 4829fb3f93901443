/*
 * Settings handed to DataHolder: subAssetFolderName names the Resources subfolder it loads from,
 * and the serializer pair, when both are set, is registered as the Jboy codec.
 */
using UnityEngine;
using Jboy;

namespace PRIVARA.Common.UnityHelpers
{	
	public class ClassInfo
	{
		public string mainAssetFolder = "Assets\\Resources";
		public string samAPIPath;
		public string subAssetFolderName;
		public string newAssetName;
		public JsonDeserializer deserializer;
		public JsonSerializer serializer;
		
		
		public ClassInfo () { }
		
		//arrays comes in like:
		//columns: ["id", "xcoord", "ycoord"]
		//values: ["0", "0.8352323", "0.10340033"]
		public delegate object FromDataArraysDelegate (string[] columns, string[] values);
	}
}
