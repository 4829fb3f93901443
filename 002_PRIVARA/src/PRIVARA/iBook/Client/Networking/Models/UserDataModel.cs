/*
 * Serializable data for each reader, exchanged with the user-data endpoint.
 * UpdateReaderModelAdditively merges one Reader's state into a ReaderModel without removing
 * anything. It adopts the reader's name when unnamed, rejects a reader with a different name, and
 * only ever turns minkusfreed on. It also appends the lowercased names of fully collected,
 * unsynced loot collections, skipping duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.iBook.Client.Networking.Models
{
	[Serializable]
	public class ReaderModel
	{
		public bool minkusfreed;
		public string name;
		public List<string> collections;

	    public void UpdateReaderModelAdditively(Reader reader)
	    {
	        // The name check is an exact, case-sensitive comparison. A mismatch returns before any
	        // other field changes.
	        if (string.IsNullOrEmpty(name))
	        {
	            name = reader.ReaderName;
	        }
            else if (reader.ReaderName != name)
            {
                PRIVARADebug.Log("ReaderModel.UpdateReaderModel", LogLevel.Warning, "Cannot updated model with an invalid reader");
                return;
            }

	        if (!minkusfreed)
	        {
                minkusfreed = reader.Settings.IsMinkusPuzzleComplete;
	        }

	        if (collections == null)
	        {
	            collections = new List<string>();
	        }
            foreach (var loot in reader.LootCollections.LootedItems.Where(x => x.data.AllCollected(x.type) && !x.data.IsSynced))
            {
                var col = loot.type.ToString().ToLower();
                if (!collections.Contains(col)) collections.Add(col);
            }
	    }
	}

	[Serializable]
	public class UserDataModel
	{
		public List<ReaderModel> readers;
		public Guid SessionId;
	}
}
